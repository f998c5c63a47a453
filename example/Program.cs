// Uses VMeterTools on the line that COM3 names (COM3=127.0.0.1:4003): head commands and their
// status, one round of Modbus polls, and one charger setpoint written and read back.
using System;
using System.Threading;
using VMeterTools;

namespace Example
{
    static class Program
    {
        static void Main()
        {
            CRS485Port port = new CRS485Port(3, "9600");
            PD1056 meter = new PD1056();
            meter.SlaveID = 6;      // off the controller's station 5
            TH500Q20NZ charger = new TH500Q20NZ();
            ZHCL4 controller = new ZHCL4();
            port.AddDevice(meter);
            port.AddDevice(charger);
            port.AddDevice(controller);
            port.StartRS485Port();

            // The timer sends one queued command each 100 ms; the head answers each with its status.
            port.nSetPitchAngle = 1200;
            port.SendPitchOn();
            port.SendPitchRun();
            port.SendPositionOn();
            port.SendPositionReset();
            Thread.Sleep(800);
            Console.WriteLine("head: pitch {0} (state {1}), azimuth {2} (state {3}), ack {4}, fail {5}",
                port.nPitchAngle, port.ucPitchState, port.nPositionAngle, port.ucPositionState,
                port.AckCounter, port.BlindCounter);

            Poll(port, port.pollList.Count);
            Console.WriteLine("meter: {0} V, {1} A, {2} kW, {3} kWh", meter.RealTimeVoltage,
                meter.RealTimeCurrent, meter.RealTimeKW, meter.PositiveElectrcity);
            Console.WriteLine("charger: {0} V, {1} A", charger.ChargingVoltage, charger.ChargingCurrent);
            Console.WriteLine("controller: bus {0} V, battery {1} V, charging {2} A, emergency stop {3}",
                controller.BusVoltage, controller.BatteryVoltage, controller.ChargeringCurrent,
                controller.EmergcySwitch);

            charger.ChargingVoltage = 53.5f;
            Thread.Sleep(300);
            port.SelectedIndex = port.IsHere(charger.SlaveID);
            Poll(port, 1);
            Console.WriteLine("charger voltage set and read back: {0} V", charger.ChargingVoltage);

            port.BusinessStop();
        }

        // Sends the next poll frames, each given time for its answer.
        static void Poll(CRS485Port port, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                port.SendCommand();
                Thread.Sleep(200);
            }
        }
    }
}
