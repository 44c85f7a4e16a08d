/*
 * Opens a chassis driver session on the resource and options taken from the command line, or a
 * simulated session when no arguments are given. It prints the identity, then walks the driver's
 * collections of fans, temperature sensors, voltage rails, clocks and trigger ports, printing each
 * one. The reads run in a try block whose finally closes the session, so the session is closed
 * even when a read throws. That exception still leaves Main, and 0 is returned only after a normal
 * run.
 */
using System;
using Ivi.Driver;
using Keysight.KtPUsbChassis;

namespace ChassisExample
{
    /// <summary>
    /// Opens the chassis driver and prints what it reads.
    /// Usage: ChassisExample.exe [resource [options]]; by default a simulated session.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string resource = args.Length > 0 ? args[0] : "USB0::SIM::INSTR";
            // With no arguments the session is simulated. Once a resource is given, a missing
            // second argument means empty options, so one argument such as "USB0::1::INSTR" opens
            // that resource as real hardware.
            string options = args.Length > 1 ? args[1] : (args.Length > 0 ? "" : "Simulate=true");

            // In the IVI.NET constructor the two flags are ID query and reset, so the instrument's
            // identity is queried and the instrument is not reset.
            var driver = new KtPUsbChassis(resource, true, false, options);
            try
            {
                IIviDriverIdentity identity = driver.Identity;
                Console.WriteLine("Driver:        {0} {1} ({2})", identity.Identifier, identity.Revision, identity.Vendor);
                Console.WriteLine("Instrument:    {0} {1}, firmware {2}", identity.InstrumentManufacturer, identity.InstrumentModel, identity.InstrumentFirmwareRevision);
                Console.WriteLine("Serial number: {0}", driver.System.SerialNumber);
                Console.WriteLine("Resource:      {0} (simulate={1})", driver.DriverOperation.IOResourceDescriptor, driver.DriverOperation.Simulate);

                Console.WriteLine("Fans (auto={0}, alarm={1}):", driver.Fans.Auto, driver.Fans.Alarm.Occurred);
                foreach (IKtPUsbChassisFan fan in driver.Fans)
                {
                    // -8 left-aligns the name in eight columns, and 8:F0 right-aligns the speed
                    // rounded to whole rpm, so 2400.6 prints as "    2401".
                    Console.WriteLine("  {0,-8} {1,8:F0} rpm", fan.Name, fan.RPM);
                }

                Console.WriteLine("Temperatures (alarm={0}):", driver.TemperatureSensors.Alarm.Occurred);
                foreach (IKtPUsbChassisTemperatureSensor sensor in driver.TemperatureSensors)
                {
                    Console.WriteLine("  {0,-8} {1,8:F1} C", sensor.Name, sensor.Temperature);
                }

                Console.WriteLine("Voltage rails:");
                foreach (IKtPUsbChassisVoltageRail rail in driver.VoltageRails)
                {
                    // F3 shows the measured voltage to the millivolt beside the expected value to
                    // two decimals, for example 3.2987 as 3.299 next to 3.30.
                    Console.WriteLine("  {0,-8} {1,8:F3} V (expected {2:F2} V, alarm={3})", rail.Name, rail.Voltage, rail.ExpectedVoltage, rail.Alarm.Occurred);
                }

                Console.WriteLine("Reference clock: {0}, phase locked={1}", driver.ReferenceClock.Source, driver.ReferenceClock.IsPhaseLocked);
                foreach (IKtPUsbChassisClocks clock in driver.ExternalSignals.Clocks)
                {
                    Console.WriteLine("  {0,-10} enabled={1}", clock.Name, clock.Enabled);
                }

                Console.WriteLine("Trigger ports:");
                foreach (IKtPUsbChassisTriggerPort port in driver.ExternalSignals.TriggerPorts)
                {
                    Console.WriteLine("  {0,-12} {1,-6} input destination={2}, output source={3}", port.Name, port.DriveType, port.Input.Destination, port.Output.Source);
                }
            }
            finally
            {
                driver.Close();
            }
            return 0;
        }
    }
}
