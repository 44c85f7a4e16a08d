/*
 * Tests the KtPUsbChassis driver and IngotInterface without simulation against the libIngIO.so
 * beside the test binaries, whose path goes into the registry value IngotInterface.LoadLibrary
 * reads. xUnit builds a new instance for each test and disposes it afterwards, so the constructor
 * and Dispose both write that value: each test starts with it set, and the test that deletes or
 * redirects it is undone before the next one. The environment variable INGIO_CHASSIS_MODEL changes
 * the model the library reports; it is process-wide, which is why the assembly runs tests one at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ivi.Driver;
using ingIOLib;
using Keysight.KtPUsbChassis;
using Microsoft.Win32;
using Xunit;

namespace DriverTests
{
    /// <summary>
    /// The chassis driver and ingIOLib without simulation, through the IngIO stand-in that the
    /// registry value points at, as IngotInterface.LoadLibrary finds it.
    /// </summary>
    public class ChassisLibraryTests : IDisposable
    {
        private const string Key = @"HKEY_LOCAL_MACHINE\SOFTWARE\Keysight\RemotePxi\USBPxi\CurrentVersion";
        private const string Resource = "USB0::CH0001::INSTR";

        public ChassisLibraryTests()
        {
            RegisterLibrary(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libIngIO.so"));
        }

        /// <summary>
        /// This restores the registry value after AMissingOrUnloadableLibraryIsAnInstallationError
        /// has deleted it or pointed it at a missing file, so later tests can load the library
        /// again.
        /// </summary>
        public void Dispose()
        {
            RegisterLibrary(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libIngIO.so"));
        }

        /// <summary>
        /// Registry.SetValue creates the key if it is missing and overwrites any earlier value.
        /// </summary>
        private static void RegisterLibrary(string path)
        {
            Registry.SetValue(Key, "IngotLibraryPath", path);
        }

        /// <summary>
        /// idQuery is true and reset false, and the empty option string leaves simulation at its
        /// default of off, so the model check runs against the library.
        /// </summary>
        private static KtPUsbChassis Open()
        {
            return new KtPUsbChassis(Resource, true, false, "");
        }

        [Fact]
        public void EachConstructorOpensTheChassisThroughTheLibrary()
        {
            // The three constructor overloads, the second also resetting and setting
            // QueryInstrumentStatus; the AppDomain lock with an empty access key gets its own
            // monitor rather than one shared by key.
            var drivers = new[]
            {
                new KtPUsbChassis(Resource, true, false),
                new KtPUsbChassis(Resource, true, true, "QueryInstrumentStatus=1"),
                new KtPUsbChassis(Resource, true, false, LockType.AppDomain, "", ""),
            };
            foreach (KtPUsbChassis driver in drivers)
            {
                Assert.Equal("Keysight Technologies", driver.Identity.InstrumentManufacturer);
                Assert.Equal("P6001A", driver.Identity.InstrumentModel);
                Assert.Equal("5.0.7", driver.Identity.InstrumentFirmwareRevision);
                Assert.Equal("MY56001234", driver.System.SerialNumber);
                Assert.False(driver.DriverOperation.Simulate);
                driver.Close();
                // Once closed, reading any property is expected to fail with
                // ObjectDisposedException instead of reaching the chassis.
                Assert.Throws<ObjectDisposedException>(() => driver.System.SerialNumber);
            }
        }

        [Fact]
        public void AChassisTheLibraryDoesNotKnowIsNotFound()
        {
            // StartsWith lets the driver append details after the fixed message.
            var error = Assert.Throws<KtPUsbChassisException>(() => new KtPUsbChassis("USB0::CH0002::INSTR", true, false, ""));
            Assert.StartsWith("Specified chassis not found.", error.Message);
        }

        [Fact]
        public void AnIdQueryAcceptsTheRegisteredModelsAndFamilyMembersOnly()
        {
            try
            {
                // P6002A is not the default P6001A, yet it must still pass the ID query as a
                // registered model or family member.
                Environment.SetEnvironmentVariable("INGIO_CHASSIS_MODEL", "P6002A");
                Assert.Equal("P6002A", new KtPUsbChassis(Resource, true, false, "").Identity.InstrumentModel);
                Environment.SetEnvironmentVariable("INGIO_CHASSIS_MODEL", "X1234A");
                Assert.Throws<InvalidOperationException>(() => new KtPUsbChassis(Resource, true, false, ""));
                Assert.Equal("X1234A", new KtPUsbChassis(Resource, false, false, "").Identity.InstrumentModel);
            }
            finally
            {
                // Setting the variable to null removes it, so later tests get the default model
                // again even if an assertion above failed.
                Environment.SetEnvironmentVariable("INGIO_CHASSIS_MODEL", null);
            }
        }

        [Fact]
        public void AMissingOrUnloadableLibraryIsAnInstallationError()
        {
            // The constructor has just written the value, so the key exists, and opening it
            // writable allows the delete.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Keysight\RemotePxi\USBPxi\CurrentVersion", true))
            {
                key.DeleteValue("IngotLibraryPath");
            }
            // LoadLibrary reports failure as an Error value rather than throwing.
            Assert.Equal(IngotInterface.Error.DLL_REGISTRY_NOT_FOUND, new IngotInterface().LoadLibrary());
            Assert.StartsWith("IVI driver installation corrupt", Assert.Throws<KtPUsbChassisException>(() => Open()).Message);
            RegisterLibrary("/nonexistent/libIngIO.so");
            var unloaded = new IngotInterface();
            Assert.Equal(IngotInterface.Error.DLL_NOT_FOUND, unloaded.LoadLibrary());
            uint direction, line;
            bool inverted;
            // A call on an instance whose load failed returns the load error as an int instead of
            // throwing.
            Assert.Equal((int)IngotInterface.Error.DLL_NOT_FOUND, unloaded.ingGetTriggerSettings(new StringBuilder("CH0001"), 8, out direction, out line, out inverted));
            // A deleted value and a path to a missing file both surface in the driver as the same
            // installation error.
            Assert.StartsWith("IVI driver installation corrupt", Assert.Throws<KtPUsbChassisException>(() => Open()).Message);
        }

        [Fact]
        public void FansTemperaturesRailsAndAlarmsAreReadFromTheChassis()
        {
            KtPUsbChassis driver = Open();
            // The fans are enumerated in name order, Fan1 to Fan4.
            Assert.Equal(new[] { "Fan1", "Fan2", "Fan3", "Fan4" }, driver.Fans.Select(f => f.Name));
            Assert.Equal(2445.0, driver.Fans["Fan3"].RPM);
            Assert.Equal(2460.0, driver.Fans["Fan4"].RPM);
            Assert.True(driver.Fans.Auto);
            driver.Fans.Auto = false;
            Assert.False(driver.Fans.Auto);
            // After Auto is turned off, Fan2 reports a different speed from the one it has under
            // automatic control.
            Assert.Equal(1230.0, driver.Fans["Fan2"].RPM);
            Assert.True(driver.Fans.Alarm.Occurred);
            driver.Fans.Alarm.Clear();
            Assert.False(driver.Fans.Alarm.Occurred);

            Assert.Equal(35.5, driver.TemperatureSensors["TS1"].Temperature);
            Assert.Equal(28.25, driver.TemperatureSensors["TS2"].Temperature);
            Assert.False(driver.TemperatureSensors.Alarm.Occurred);

            Assert.Equal(16, driver.VoltageRails.Count);
            Assert.Contains("M3_12_0", driver.VoltageRails.Select(r => r.Name));
            foreach (IKtPUsbChassisVoltageRail rail in driver.VoltageRails)
            {
                // Each rail must read within 1% of its expected voltage; for the 12.0 V rail
                // M2_12_0 that is 11.88 to 12.12 V.
                Assert.InRange(rail.Voltage, rail.ExpectedVoltage * 0.99, rail.ExpectedVoltage * 1.01);
                Assert.False(rail.Alarm.Occurred);
            }
            Assert.Equal(12.0, driver.VoltageRails["M2_12_0"].ExpectedVoltage);
        }

        [Fact]
        public void TriggerPortsClocksAndReferenceClockAreSetOnTheChassis()
        {
            KtPUsbChassis driver = Open();
            IKtPUsbChassisTriggerPort port = driver.ExternalSignals.TriggerPorts["TriggerPort1"];
            port.DriveType = TriggerPortDriveType.Output;
            port.Output.Source = Trigger.PXI_TRIG6;
            Assert.Equal(TriggerPortDriveType.Output, port.DriveType);
            // One route field serves both directions on the chassis.
            Assert.Equal(Trigger.PXI_TRIG6, port.Input.Destination);
            // Setting the drive type of TriggerPort1 leaves TriggerPort2 as an input.
            Assert.Equal(TriggerPortDriveType.Input, driver.ExternalSignals.TriggerPorts["TriggerPort2"].DriveType);

            Assert.True(driver.ReferenceClock.IsPhaseLocked);
            Assert.False(driver.ReferenceClock.Alarm.Occurred);
            driver.ReferenceClock.Source = RefClockSource.External;
            Assert.Equal(RefClockSource.External, driver.ReferenceClock.Source);
            Assert.True(driver.ExternalSignals.Clocks["INPUT_10"].Enabled);
            driver.ExternalSignals.Clocks["OUTPUT_100"].Enabled = false;
            Assert.False(driver.ExternalSignals.Clocks["OUTPUT_100"].Enabled);
            // Disabling OUTPUT_100 leaves OUTPUT_10 enabled, so each clock is switched on its own.
            Assert.True(driver.ExternalSignals.Clocks["OUTPUT_10"].Enabled);

            driver.Utility.Reset();
            Assert.Equal(RefClockSource.Internal, driver.ReferenceClock.Source);
            driver.ReferenceClock.Source = RefClockSource.External;
            driver.Utility.ResetWithDefaults();
            // ResetWithDefaults disables INPUT_10, which was enabled before the reset.
            Assert.False(driver.ExternalSignals.Clocks["INPUT_10"].Enabled);
            driver.ExternalSignals.Clocks["OUTPUT_100"].Enabled = true;
        }

        [Fact]
        public void SystemReadsAndSetsTheChassis()
        {
            KtPUsbChassis driver = Open();
            // HostID joins the model, the serial number and a third field with commas.
            Assert.Equal("P6001A,MY56001234,XCH0001", driver.System.HostID);
            Assert.True(driver.System.FwUpToDate);
            Assert.True(driver.System.UpdateFw());
            Assert.False(driver.System.AutoOn);
            driver.System.AutoOn = true;
            Assert.True(driver.System.AutoOn);
            // AutoOn goes back to false, the value the test found at the start.
            driver.System.AutoOn = false;
            driver.System.Identify();
            // SaveState, SelfTest and ErrorQuery are expected to throw NotImplementedException
            // rather than reach the chassis.
            Assert.Throws<NotImplementedException>(() => driver.System.SaveState(1));
            Assert.Throws<NotImplementedException>(() => driver.Utility.SelfTest());
            Assert.Throws<NotImplementedException>(() => driver.Utility.ErrorQuery());
        }

        [Fact]
        public void IngotInterfaceSearchesAndDescribesTheChassis()
        {
            var ingot = new IngotInterface();
            Assert.Equal(IngotInterface.Error.NONE, ingot.LoadLibrary());
            // Search runs after LoadLibrary and before the chassis queries that follow.
            ingot.Search();
            Assert.Equal(1u, ingot.NumberOfChassis);
            var chassis = new List<string>();
            ingot.GetChassisList(chassis);
            Assert.Equal(new[] { "CH0001" }, chassis);
            Assert.True(ingot.DoesChassisExist("CH0001"));
            // The chassis id is matched case-sensitively, so the lowercase id is not found.
            Assert.False(ingot.DoesChassisExist("ch0001"));

            string vendor, model, serial;
            int vid, pid;
            Assert.True(ingot.GetChassisInfo("CH0001", out vendor, out model, out serial, out vid, out pid));
            // The vendor and product IDs are 0x2A8D and 0x1F01, the values the
            // CheckChassisConfiguration paths below are built from.
            Assert.Equal(new object[] { "Keysight Technologies", "P6001A", "MY56001234", 0x2A8D, 0x1F01 }, new object[] { vendor, model, serial, vid, pid });
            Assert.False(ingot.GetChassisInfo("CH0002", out vendor, out model, out serial, out vid, out pid));

            string manufacturing, boardSerial;
            Assert.True(ingot.GetModuleInfo("CH0001", 1, out model, out manufacturing, out boardSerial, out pid));
            Assert.Equal(new object[] { "M9165A", "M9165-60002", "MY56000102", 0x3002 }, new object[] { model, manufacturing, boardSerial, pid });
            Assert.True(ingot.GetModuleInfo("CH0001", 3, out model, out manufacturing, out boardSerial, out pid));
            // Slot 3 succeeds with an empty model, while slot 4 fails outright.
            Assert.Equal("", model);
            Assert.False(ingot.GetModuleInfo("CH0001", 4, out model, out manufacturing, out boardSerial, out pid));

            bool valid, initialized;
            IngotInterface.CheckChassisConfiguration(@"\\?\USB#VID_2A8D&PID_1F01#MY56001234", out valid, out initialized);
            Assert.True(valid && initialized);
            IngotInterface.CheckChassisConfiguration(@"\\?\USB#VID_2A8D&PID_1F00#MY56001234", out valid, out initialized);
            // Changing only the PID in the device path, from 1F01 to 1F00, keeps the chassis valid
            // but reports it as not initialized, and 0BAD makes it invalid.
            Assert.True(valid && !initialized);
            IngotInterface.CheckChassisConfiguration(@"\\?\USB#VID_2A8D&PID_0BAD#MY56001234", out valid, out initialized);
            Assert.False(valid);

            uint major, minor, revision;
            ingot.ingGetMinimumDLLVersion(out major, out minor, out revision);
            // The minimum library version reported is 0.1.1.
            Assert.Equal(new uint[] { 0, 1, 1 }, new[] { major, minor, revision });
            Assert.Equal("Chassis not found.", IngotInterface.ErrorToString((int)IngotInterface.Error.CHASSIS_NOT_FOUND));
            // ErrorToString takes a raw int code as well as a cast Error value.
            Assert.Equal("IngIO.dll registry not found.", IngotInterface.ErrorToString(-1003));
        }

        [Fact]
        public void IngotInterfaceLogsToTheConsoleWhenAsked()
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            // Console output goes to a StringWriter, and the finally block puts the original
            // writer back even when an assertion fails.
            Console.SetOut(output);
            try
            {
                var ingot = new IngotInterface(bEnableConsoleLogging: true);
                ingot.LoadLibrary();
                ingot.Search();
                ingot.LogString("hello");
                // An instance built without console logging writes nothing from LogString and
                // reports IsLoggingActive as false.
                var quiet = new IngotInterface();
                quiet.LogString("unseen");
                Assert.False(quiet.IsLoggingActive);
            }
            finally
            {
                Console.SetOut(console);
            }
            // The captured text is read only after the console has been restored.
            string log = output.ToString();
            Assert.Contains("Found chassis: Id=CH0001 Model=P6001A Serial=MY56001234 VID=0x2A8D PID=0x1F01", log);
            // The logged text appears after a space, not at the start of the line, so the check
            // includes the space.
            Assert.Contains(" hello", log);
            Assert.DoesNotContain("unseen", log);
        }
    }
}
