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
        public void ChargerSetpointsWriteTenths()
        {
            CRS485Port port = new CRS485Port(43, "9600");
            TH500Q20NZ charger = new TH500Q20NZ();
            port.AddDevice(charger);
            charger.ChargingCurrent = 12.3f;
            charger.ChargingCurrentLowLimit = 0.5f;
            charger.ChargingVoltageUpLimit = 57.6f;
            charger.ChargingVoltageLowLimit = 43.2f;
            charger.FloatingChargeingVoltage = 54.4f;
            charger.AverageChargingVoltage = 56.4f;
            string[] sent = new string[6];
            for (int i = 0; i < 6; i++) sent[i] = port.sendQueue.Dequeue().Sent.Substring(0, 17);
            Assert.Equal(new[] { "01 06 00 01 00 7b", "01 06 00 02 00 05", "01 06 00 03 02 40",
                "01 06 00 04 01 b0", "01 06 00 06 02 20", "01 06 00 07 02 34" }, sent);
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
