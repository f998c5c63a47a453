using System;
using System.Diagnostics;
using System.Threading;
using Xunit;

namespace VMeterTools.Tests
{
    public class HeadTests
    {
        // Status frame: a5 a6, FC, length 12, the twelve status bytes, then their sum from the FC on, low byte first.
        internal static Byte[] StatusFrame(params Byte[] status)
        {
            Byte[] frame = new Byte[18];
            frame[0] = 0xa5;
            frame[1] = 0xa6;
            frame[2] = 0x02;
            frame[3] = 12;
            Array.Copy(status, 0, frame, 4, 12);
            int sum = 0;
            for (int i = 2; i < 16; i++) sum += frame[i];
            frame[16] = (Byte)sum;
            frame[17] = (Byte)(sum >> 8);
            return frame;
        }

        [Fact]
        public void CommandsReachTheLineOnePerTickInOrder()
        {
            using (Line line = new Line(21))
            {
                CRS485Port port = new CRS485Port(21, "9600");
                try
                {
                    port.StartRS485Port();
                    line.Accept();
                    port.nSetPitchAngle = 0x012345;
                    port.nSetPositionAngle = 0x000102;
                    port.SendPitchRun();
                    port.SendPitchOn();
                    port.SendPitchOff();
                    port.SendPitchStop();
                    port.SendPositionOn();
                    port.SendPositionOff();
                    port.SendPositionStop();
                    port.SendPositionReset();
                    port.SendPositionRun();

                    Assert.Equal("c3 3c 01 05 81 45 23 01 00 f0 00", line.ReadHex(11));
                    Stopwatch watch = Stopwatch.StartNew();
                    Assert.Equal("c3 3c 01 05 88 aa 00 00 00 38 01", line.ReadHex(11));
                    Assert.Equal("c3 3c 01 05 88 55 00 00 00 e3 00", line.ReadHex(11));
                    Assert.Equal("c3 3c 01 05 80 00 00 00 00 86 00", line.ReadHex(11));
                    Assert.Equal("c3 3c 01 05 98 aa 00 00 00 48 01", line.ReadHex(11));
                    Assert.Equal("c3 3c 01 05 98 55 00 00 00 f3 00", line.ReadHex(11));
                    Assert.Equal("c3 3c 01 05 90 00 00 00 00 96 00", line.ReadHex(11));
                    Assert.Equal("c3 3c 01 05 9c 00 00 00 00 a2 00", line.ReadHex(11));
                    Assert.Equal("c3 3c 01 05 91 02 01 00 00 9a 00", line.ReadHex(11));
                    Assert.True(watch.ElapsedMilliseconds >= 700, "frames came faster than one per tick");
                    Assert.True(line.IsQuiet(300));
                }
                finally
                {
                    port.BusinessStop();
                }
            }
        }

        [Fact]
        public void JogStepsTheSetAngleAndSendsItEachTick()
        {
            using (Line line = new Line(22))
            {
                CRS485Port port = new CRS485Port(22, "9600");
                try
                {
                    port.StartRS485Port();
                    line.Accept();
                    port.TimeOutStop();     // the test ticks by hand

                    port.nSetPitchAngle = 0x0000ff;
                    port.bPitchRun = true;
                    Assert.Equal(new[] { "81 00 01 00", "81 01 01 00", "81 02 01 00" }, Jog(port, line, () => port.bPitchRun = false));
                    port.nSetPitchAngle = 2;
                    port.bPitchDown = true;
                    Assert.Equal(new[] { "81 01 00 00", "81 00 00 00", "81 00 00 00" }, Jog(port, line, () => port.bPitchDown = false));
                    port.nSetPositionAngle = 7;
                    port.bPositionRun = true;
                    Assert.Equal(new[] { "91 08 00 00", "91 09 00 00", "91 0a 00 00" }, Jog(port, line, () => port.bPositionRun = false));
                    port.nSetPositionAngle = 2;
                    port.bPositionDown = true;
                    Assert.Equal(new[] { "91 01 00 00", "91 00 00 00", "91 00 00 00" }, Jog(port, line, () => port.bPositionDown = false));
                    Assert.True(line.IsQuiet(200));
                }
                finally
                {
                    port.BusinessStop();
                }
            }
        }

        // Three ticks with the jog flag set, one after: each tick sends the frame the one before queued.
        static string[] Jog(CRS485Port port, Line line, Action stop)
        {
            port.SendMessageEvent();
            port.SendMessageEvent();
            port.SendMessageEvent();
            stop();
            port.SendMessageEvent();
            string[] sent = new string[3];
            for (int i = 0; i < 3; i++) sent[i] = line.ReadHex(11).Substring(12, 11);
            return sent;
        }

        [Fact]
        public void StatusFrameSetsTheHeadFields()
        {
            using (Line line = new Line(23))
            {
                CRS485Port port = new CRS485Port(23, "9600");
                try
                {
                    port.StartRS485Port();
                    line.Accept();
                    line.Write(StatusFrame(0x56, 0x34, 0x12, 2, 3, 0x03, 0x02, 0x01, 4, 5, 6, 7));
                    Line.WaitFor(() => port.BlindCounter == 7);

                    Assert.Equal(0x123456u, port.nPitchAngle);
                    Assert.Equal(2, port.ucPitchState);
                    Assert.Equal(3, port.ucPitchErrCode);
                    Assert.Equal(0x010203u, port.nPositionAngle);
                    Assert.Equal(4, port.ucPositionState);
                    Assert.Equal(5, port.ucPositionErrCode);
                    Assert.Equal(6, port.AckCounter);

                    // A frame with a wrong sum changes nothing; the short frame after it shows it was read.
                    Byte[] wrong = StatusFrame(1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
                    wrong[17] ^= 0xff;
                    line.Write(wrong);
                    Thread.Sleep(60);   // the line falls quiet between frames
                    line.Write(new Byte[] { 0, 0 });
                    Line.WaitFor(() => port.DataLength == 2);
                    Assert.Equal(0x123456u, port.nPitchAngle);
                    Assert.Equal(7, port.BlindCounter);
                }
                finally
                {
                    port.BusinessStop();
                }
            }
        }

        [Fact]
        public void CheckFrameTakesOnlyAWholeFrameWithItsSum()
        {
            CDL645Meter meter = new CDL645Meter();
            Byte[] frame = StatusFrame(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12);
            Assert.Equal(0, meter.CheckFrame(frame));

            frame[16]++;
            Assert.Equal(-1, meter.CheckFrame(frame));
            Assert.Equal(-1, meter.CheckFrame(new Byte[] { 0xa5, 0xa6, 0x02, 12, 1, 2, 3 }));
            Assert.Equal(-1, meter.CheckFrame(new Byte[] { 0xa5, 0xa6 }));
        }
    }
}
