/*
 * Drives the chassis driver through simulated sessions and checks what each job returns: identity,
 * driver options, fans, temperature sensors, voltage rails and their alarms, trigger ports,
 * clocks, the reference clock, system calls, and utility calls with the session lock. Each test
 * opens its own driver, so settings written in one test are not seen in another. The later tests
 * cover option parsing and defaults, refusal of unknown names, per-property caching until
 * invalidation, and refusal of calls after Close.
 */
using System;
using System.Linq;
using System.Threading;
using Ivi.Driver;
using Keysight.KtPUsbChassis;
using Xunit;

namespace DriverTests
{
    /// <summary>The chassis driver's jobs in a simulated session, as a caller uses them.</summary>
    public class ChassisSimulationTests
    {
        /// <summary>
        /// The option string defaults to Simulate=1. A caller that passes its own string replaces
        /// it whole, so it must repeat the Simulate entry, as each caller here does.
        /// </summary>
        private static KtPUsbChassis Open(string options = "Simulate=1")
        {
            return new KtPUsbChassis("PXI0::SIM::INSTR", true, true, options);
        }

        [Fact]
        public void EachConstructorOpensAndIdentifiesASimulatedSession()
        {
            // The helper's four-argument form and the six-argument form with a lock type and
            // access key. The second spells the flag Simulate=true, so both the numeric and the
            // word form of a boolean open a simulated session.
            var drivers = new[]
            {
                Open(),
                new KtPUsbChassis("PXI0::SIM::INSTR", true, false, LockType.AppDomain, "key", "Simulate=true"),
            };
            foreach (KtPUsbChassis driver in drivers)
            {
                Assert.Equal("Keysight Technologies", driver.Identity.InstrumentManufacturer);
                Assert.Equal("P6001A", driver.Identity.InstrumentModel);
                Assert.Equal("1,0", driver.Identity.InstrumentFirmwareRevision);
                Assert.Equal("KtPUsbChassis", driver.Identity.Identifier);
                Assert.Equal(new[] { "P6001A" }, driver.Identity.GetSupportedInstrumentModels());
                Assert.Equal("Keysight Technologies", driver.Identity.Vendor);
                driver.Close();
            }
        }

        [Fact]
        public void DriverOperationReportsAndChangesTheOptions()
        {
            // Everything after DriverSetup= stays in DriverSetup, commas included, so Trace=1 and
            // Extra=2 are not parsed as options. Booleans are read from both 0/1 and false.
            var driver = Open("Simulate=1, Cache=0, RangeCheck=false, QueryInstrumentStatus=1, DriverSetup=Trace=1, Extra=2");
            IIviDriverOperation operation = driver.DriverOperation;
            Assert.True(operation.Simulate);
            Assert.False(operation.Cache);
            Assert.False(operation.RangeCheck);
            Assert.True(operation.QueryInstrumentStatus);
            Assert.Equal("Trace=1, Extra=2", operation.DriverSetup);
            Assert.Equal("PXI0::SIM::INSTR", operation.IOResourceDescriptor);
            Assert.Equal("", operation.LogicalName);
            // Cache can be changed on an open session, but Simulate cannot: writing it throws
            // InvalidOperationException. Subscribing to InterchangeCheckWarning is refused as
            // well.
            operation.Cache = true;
            Assert.True(operation.Cache);
            Assert.Throws<InvalidOperationException>(() => operation.Simulate = false);
            Assert.Throws<OperationNotSupportedException>(() => operation.InterchangeCheckWarning += (s, e) => { });
        }

        [Fact]
        public void FansTemperaturesAndRailsAnswerInSimulation()
        {
            var driver = Open();
            // Enumerable.Range(1, 8) yields 1 to 8, so the expected names run Fan1 through Fan8 in
            // order. Simulated readings are 0.0.
            Assert.Equal(Enumerable.Range(1, 8).Select(i => "Fan" + i), driver.Fans.Select(f => f.Name));
            Assert.Equal(0.0, driver.Fans["Fan3"].RPM);
            Assert.True(driver.Fans.Auto);
            driver.Fans.Auto = false;
            Assert.False(driver.Fans.Auto);
            // In simulation the fan alarm reads as occurred and the temperature alarm does not.
            // Clear is only called; its effect is not checked.
            Assert.True(driver.Fans.Alarm.Occurred);
            driver.Fans.Alarm.Clear();

            Assert.Equal(new[] { "TS1", "TS2" }, driver.TemperatureSensors.Select(s => s.Name));
            Assert.Equal(0.0, driver.TemperatureSensors["TS2"].Temperature);
            Assert.False(driver.TemperatureSensors.Alarm.Occurred);
            driver.TemperatureSensors.Alarm.Clear();

            Assert.Equal(new[] { "B1_1_0", "B1_1_25", "B1_3_3", "B1_5_0", "M1_12_0", "M1_3_3" }, driver.VoltageRails.Select(r => r.Name));
            IKtPUsbChassisVoltageRail rail = driver.VoltageRails["M1_12_0"];
            Assert.Equal(0.0, rail.Voltage);
            Assert.Equal(0.0, rail.ExpectedVoltage);
            Assert.True(rail.Alarm.Occurred);
            rail.Alarm.Clear();
        }

        [Fact]
        public void TriggerPortsClocksAndReferenceClockKeepTheirSettings()
        {
            var driver = Open();
            // Only TriggerPort2 is changed, and TriggerPort1 is still Input afterwards, so each
            // port keeps its own settings. Both Input.Destination and Output.Source keep their
            // values while the port drives Output.
            IKtPUsbChassisTriggerPort port = driver.ExternalSignals.TriggerPorts["TriggerPort2"];
            Assert.Equal(new[] { "TriggerPort1", "TriggerPort2" }, driver.ExternalSignals.TriggerPorts.Select(p => p.Name));
            Assert.Equal(TriggerPortDriveType.Input, port.DriveType);
            port.DriveType = TriggerPortDriveType.Output;
            port.Input.Destination = Trigger.PXI_TRIG5;
            port.Output.Source = Trigger.PXI_TRIG2;
            Assert.Equal(TriggerPortDriveType.Output, port.DriveType);
            Assert.Equal(Trigger.PXI_TRIG5, port.Input.Destination);
            Assert.Equal(Trigger.PXI_TRIG2, port.Output.Source);
            Assert.Equal(TriggerPortDriveType.Input, driver.ExternalSignals.TriggerPorts["TriggerPort1"].DriveType);

            Assert.Equal(RefClockSource.Internal, driver.ReferenceClock.Source);
            driver.ReferenceClock.Source = RefClockSource.External;
            Assert.Equal(RefClockSource.External, driver.ReferenceClock.Source);
            Assert.True(driver.ReferenceClock.IsPhaseLocked);
            Assert.True(driver.ReferenceClock.Alarm.Occurred);
            driver.ReferenceClock.Alarm.Clear();

            Assert.Equal(new[] { "OUTPUT_10", "OUTPUT_100", "INPUT_10" }, driver.ExternalSignals.Clocks.Select(c => c.Name));
            driver.ExternalSignals.Clocks["OUTPUT_100"].Enabled = false;
            Assert.False(driver.ExternalSignals.Clocks["OUTPUT_100"].Enabled);
            Assert.True(driver.ExternalSignals.Clocks["OUTPUT_10"].Enabled);
        }

        [Fact]
        public void SystemAnswersInSimulation()
        {
            var driver = Open();
            // Simulated system values are serial number Sim0000, an empty host ID, firmware up to
            // date and UpdateFw returning true. SaveState and RecallState on the same slot only
            // need not throw.
            Assert.Equal("Sim0000", driver.System.SerialNumber);
            Assert.Equal("", driver.System.HostID);
            driver.System.Identify();
            Assert.True(driver.System.FwUpToDate);
            Assert.True(driver.System.UpdateFw());
            driver.System.SaveState(1);
            driver.System.RecallState(1);
        }

        [Fact]
        public void UtilityResetsTestsAndLocks()
        {
            var driver = Open();
            driver.ReferenceClock.Source = RefClockSource.External;
            driver.Utility.Reset();
            driver.Utility.ResetWithDefaults();
            // In simulation neither reset touches the reference clock.
            Assert.Equal(RefClockSource.External, driver.ReferenceClock.Source);
            SelfTestResult selfTest = driver.Utility.SelfTest();
            Assert.Equal(0, selfTest.Code);
            Assert.Equal("Self test passed.", selfTest.Message);
            ErrorQueryResult error = driver.Utility.ErrorQuery();
            Assert.Equal(0, error.Code);
            Assert.Equal("No error.", error.Message);
            driver.Utility.Disable();

            IIviDriverUtility utility = driver.Utility;
            // Lock() with no timeout returns a disposable token, and the using block holds the
            // lock until its end.
            using (utility.Lock())
            {
                Exception other = null;
                // A second thread tries the lock with a 50 ms timeout while this thread holds it.
                // Its TimeoutException is stored in other, and Join makes that write visible
                // before the assert.
                var thread = new Thread(() =>
                {
                    try { utility.Lock(PrecisionTimeSpan.FromMilliseconds(50)); }
                    catch (Exception e) { other = e; }
                });
                thread.Start();
                thread.Join();
                Assert.IsType<TimeoutException>(other);
                // The lock is re-entrant on its own thread.
                Assert.Equal("P6001A", driver.Identity.InstrumentModel);
                Assert.Equal(8, driver.Fans.Count);
            }
            // Once the using block has disposed the first token, a new 50 ms attempt succeeds and
            // is released at once, so disposing frees the lock.
            utility.Lock(PrecisionTimeSpan.FromMilliseconds(50)).Dispose();
        }

        /// <summary>
        /// Each string throws ArgumentException: Simulate=2 is no boolean, a bare Simulate has no
        /// value, and Speed is an unknown name. LogLevel=4 is refused, though LogLevel=3 is
        /// accepted in the next test.
        /// </summary>
        [Theory]
        [InlineData("Simulate=2")]
        [InlineData("Simulate")]
        [InlineData("Simulate=1, Speed=1")]
        [InlineData("Simulate=1, LogLevel=4")]
        public void BadOptionsAreRefused(string options)
        {
            Assert.Throws<ArgumentException>(() => Open(options));
        }

        [Fact]
        public void OptionsHaveTheirDocumentedDefaults()
        {
            // Names and values match without regard to case (simulate=TRUE). Options left out
            // default to Cache and RangeCheck on, QueryInstrumentStatus off and an empty
            // DriverSetup.
            IIviDriverOperation operation = Open("simulate=TRUE, LogLevel=3").DriverOperation;
            Assert.True(operation.Cache);
            Assert.True(operation.RangeCheck);
            Assert.False(operation.QueryInstrumentStatus);
            Assert.Equal("", operation.DriverSetup);
        }

        [Fact]
        public void UnknownNamesAreRefused()
        {
            var driver = Open();
            // Fan9 is past Fan8, B2_1_0 is no rail, and output_10 differs from OUTPUT_10 only in
            // case, so lookup by name is case-sensitive. Each one throws ArgumentException.
            Assert.Throws<ArgumentException>(() => driver.Fans["Fan9"]);
            Assert.Throws<ArgumentException>(() => driver.VoltageRails["B2_1_0"]);
            Assert.Throws<ArgumentException>(() => driver.ExternalSignals.Clocks["output_10"]);
        }

        [Fact]
        public void EachPropertyOfEachNodeKeepsItsOwnValueUntilInvalidated()
        {
            var driver = Open();
            IKtPUsbChassisTriggerPort port1 = driver.ExternalSignals.TriggerPorts["TriggerPort1"];
            port1.Input.Destination = Trigger.PXI_TRIG7;
            // Writing port1's Input.Destination leaves its Output.Source and TriggerPort2's
            // Input.Destination at PXI_TRIG0. Writing System.AutoOn leaves Fans.Auto alone. So
            // each written property of each node keeps its own value.
            Assert.Equal(Trigger.PXI_TRIG0, port1.Output.Source);
            Assert.Equal(Trigger.PXI_TRIG0, driver.ExternalSignals.TriggerPorts["TriggerPort2"].Input.Destination);
            driver.System.AutoOn = true;
            Assert.True(driver.Fans.Auto);

            // InvalidateAllAttributes drops the cached writes, so the next reads return the
            // simulated defaults, PXI_TRIG0 and false.
            driver.DriverOperation.InvalidateAllAttributes();
            Assert.Equal(Trigger.PXI_TRIG0, port1.Input.Destination);
            Assert.False(driver.System.AutoOn);
        }

        [Fact]
        public void AClosedDriverRefusesEveryCall()
        {
            var driver = Open();
            // The fan is fetched before Close to show that an object taken earlier also refuses
            // calls. A second Close throws ObjectDisposedException rather than being ignored.
            IKtPUsbChassisFan fan = driver.Fans["Fan1"];
            driver.Close();
            Assert.Throws<ObjectDisposedException>(() => driver.Identity);
            Assert.Throws<ObjectDisposedException>(() => driver.System.SerialNumber);
            Assert.Throws<ObjectDisposedException>(() => fan.RPM);
            Assert.Throws<ObjectDisposedException>(() => driver.Close());
        }
    }
}
