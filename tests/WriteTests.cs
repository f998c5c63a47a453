using System;
using Xunit;

namespace VMeterTools.Tests
{
    public class WriteTests
    {
        [Fact]
        public void SettersPutWriteFramesOnTheLine()
        {
            using (Line line = new Line(41))
            {
                CRS485Port port = new CRS485Port(41, "9600");
                TH500Q20NZ charger = new TH500Q20NZ();
                ZHCL4 controller = new ZHCL4();
                port.AddDevice(charger);
                port.AddDevice(controller);
                try
                {
                    port.StartRS485Port();
                    line.Accept();
                    charger.ChargingVoltage = 53.5f;
                    Assert.Equal("01 06 00 00 02 17 c8 a4", line.ReadHex(8));
                    controller.OutBit1 = true;
                    controller.OutBit3 = true;
                    Assert.Equal("05 06 00 29 00 02 d8 47", line.ReadHex(8));
                    Assert.Equal("05 06 00 29 00 0a d9 81", line.ReadHex(8));
                }
                finally
                {
                    port.BusinessStop();
                }
            }
        }

        [Fact]
        public void Bit0KeepsTheOtherStatusBits()
        {
            CRS485Port port = new CRS485Port(42, "9600");
            TH500Q20NZ charger = new TH500Q20NZ();
            port.AddDevice(charger);
            charger.DataUpDate(5, 0x0106);
            charger.Bit0 = true;
            Assert.StartsWith("01 06 00 05 01 07 ", port.sendQueue.Dequeue().Sent);
            charger.DataUpDate(5, unchecked((Int16)0x8107));
            charger.Bit0 = false;
            Assert.StartsWith("01 06 00 05 81 06 ", port.sendQueue.Dequeue().Sent);
        }
    }
}
