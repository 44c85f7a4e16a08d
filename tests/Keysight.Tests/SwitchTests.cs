/*
 * Tests the switch driver against a module opened by PXI resource and in simulation. OpenModule
 * sets KTMSWITCH_MODULE to a model, serial and firmware before opening; the driver reports that
 * identity and builds that model's channels, so each test picks the model it needs. OpenSimulated
 * opens a simulated resource whose model is M9164A unless DriverSetup names another. The tests
 * cover identity, channels and their roles, IVI path calls and their refusals, the scanner, relay
 * banks, temperature stabilization and utility calls.
 */
using System;
using System.Linq;
using System.Threading;
using Ivi.Driver;
using Ivi.Swtch;
using Keysight.KtMSwitch;
using Xunit;

namespace DriverTests
{
    /// <summary>The switch driver's jobs, on the module stand-in and in simulation.</summary>
    public class SwitchTests
    {
        private const string ModuleResource = "PXI0::CHASSIS1::SLOT2::INDEX0::INSTR";

        private static KtMSwitch OpenModule(string model = "M9164A")
        {
            // The value is key=value pairs separated by semicolons. The variable is process-wide,
            // so it stays set for later opens until a test changes it.
            Environment.SetEnvironmentVariable("KTMSWITCH_MODULE", "model=" + model + ";serial=MY1234;firmware=2.1.0");
            return new KtMSwitch(ModuleResource, true, true, "");
        }

        private static KtMSwitch OpenSimulated(string options = "Simulate=1")
        {
            return new KtMSwitch("PXI0::SIM::INSTR", true, true, options);
        }

        [Fact]
        public void EachConstructorOpensTheModuleAndReadsItsIdentity()
        {
            // P9165A opens as well as the M models, and all three constructor forms read the same
            // identity. The supported model list stays fixed whatever model is open, and route
            // calls after Close throw ObjectDisposedException.
            Environment.SetEnvironmentVariable("KTMSWITCH_MODULE", "model=P9165A;serial=MY1234;firmware=2.1.0");
            var drivers = new[]
            {
                new KtMSwitch(ModuleResource, true, false),
                new KtMSwitch(ModuleResource, false, true, "Cache=0"),
                new KtMSwitch(ModuleResource, true, false, LockType.AppDomain, "switch", ""),
            };
            foreach (KtMSwitch driver in drivers)
            {
                Assert.Equal("Keysight Technologies", driver.Identity.InstrumentManufacturer);
                Assert.Equal("P9165A", driver.Identity.InstrumentModel);
                Assert.Equal("2.1.0", driver.Identity.InstrumentFirmwareRevision);
                Assert.Equal("MY1234", driver.System.SerialNumber);
                Assert.Equal(new[] { "M9164A", "M9165A", "P9164A", "P9165A" }, driver.Identity.GetSupportedInstrumentModels());
                Assert.False(driver.DriverOperation.Simulate);
                driver.Close();
                Assert.Throws<ObjectDisposedException>(() => driver.Route.OpenAll());
            }
        }

        [Fact]
        public void ASimulatedSessionTakesItsModelFromDriverSetup()
        {
            // DriverSetup=Model=M9165A picks the simulated model, whose ten channels are two ports
            // plus ch1 to ch8.
            KtMSwitch driver = OpenSimulated("Simulate=1, DriverSetup=Model=M9165A");
            Assert.Equal("M9165A", driver.Identity.InstrumentModel);
            Assert.Equal("Sim0000", driver.System.SerialNumber);
            Assert.Equal(10, driver.Channels.Count);
            Assert.Equal("M9164A", OpenSimulated().Identity.InstrumentModel);
        }

        [Fact]
        public void AResourceTheModuleDoesNotAnswerFails()
        {
            Environment.SetEnvironmentVariable("KTMSWITCH_MODULE", null);
            // Assert.Throws<Exception> demands that exact type, so all three failures are plain
            // Exceptions. An unanswered resource cannot be opened, a string not shaped like a
            // resource is invalid, and a model outside the supported list is unrecognized.
            Exception notFound = Assert.Throws<Exception>(() => new KtMSwitch("PXI9::1::0::INSTR", false, false, ""));
            Assert.Contains("Unable to open VISA resource", notFound.Message);
            Exception badName = Assert.Throws<Exception>(() => new KtMSwitch("nonsense", false, false, ""));
            Assert.Contains("Invalid VISA resource string", badName.Message);
            Environment.SetEnvironmentVariable("KTMSWITCH_MODULE", "model=M9161A");
            Assert.Contains("Unrecognized model", Assert.Throws<Exception>(() => new KtMSwitch(ModuleResource, false, false, "")).Message);
        }

        [Fact]
        public void ChannelsFollowTheModelAndKeepTheirRoles()
        {
            // M9164A has port1 and port2, then ch1 to ch16, eighteen channels in all. M9165A has
            // ch1 to ch8, ten in all, with the same count through the IIviSwtch interface.
            Assert.Equal(new[] { "port1", "port2" }.Concat(Enumerable.Range(1, 16).Select(i => "ch" + i)), OpenModule().Channels.Select(c => c.Name));
            KtMSwitch driver = OpenModule("M9165A");
            Assert.Equal(new[] { "port1", "port2" }.Concat(Enumerable.Range(1, 8).Select(i => "ch" + i)), driver.Channels.Select(c => c.Name));
            Assert.Equal(10, ((IIviSwtch)driver).Channels.Count);

            IKtMSwitchChannel ch2 = driver.Channels["ch2"];
            Assert.False(ch2.IsConfigurationChannel);
            // IsConfigurationChannel can be set true, but setting it back to false throws
            // ValueNotSupportedException. IsSourceChannel changes both ways.
            ch2.IsConfigurationChannel = true;
            Assert.True(ch2.IsConfigurationChannel);
            Assert.Throws<ValueNotSupportedException>(() => ch2.IsConfigurationChannel = false);
            ch2.IsSourceChannel = true;
            Assert.True(ch2.IsSourceChannel);
            ch2.IsSourceChannel = false;
            Assert.False(ch2.IsSourceChannel);

            // port1 reads 50 ohms, 2.65e10 Hz bandwidth, 32 V DC maximum and one wire. The
            // settling time of 0.015e-3 ms is 15 ns, compared to 12 decimal places.
            IIviSwtchCharacteristics characteristics = ((IIviSwtch)driver).Channels["port1"].Characteristics;
            Assert.Equal(50.0, characteristics.Impedance);
            Assert.Equal(2.65e10, characteristics.Bandwidth);
            Assert.Equal(32.0, characteristics.DCVoltageMax);
            Assert.Equal(0.015e-3, characteristics.SettlingTime.TotalMilliseconds, 12);
            Assert.Equal(1, characteristics.WireMode);
        }

        [Fact]
        public void APathIsConnectedReadAndDisconnected()
        {
            KtMSwitch driver = OpenModule();
            IIviSwtchPath path = ((IIviSwtch)driver).Path;
            // Connecting ch3 to port1 closes relay p1ch3, named port number first and channel
            // number second. GetPath finds the path with its ends swapped and returns it in
            // connect order, and CanConnect reports Exists either way.
            Assert.Equal(PathCapability.Available, path.CanConnect("ch3", "port1"));
            path.Connect("ch3", "port1");
            Assert.Equal(new[] { "ch3->port1" }, path.GetPath("port1", "ch3"));
            Assert.Equal(PathCapability.Exists, path.CanConnect("port1", "ch3"));
            Assert.True(driver.Route.IsChannelClosed("p1ch3"));
            path.Connect("port2", "ch5");
            // While port2 is joined to ch5, ch4 cannot join port2: a port takes one channel at a
            // time.
            Assert.Equal(PathCapability.ResourceInUse, path.CanConnect("ch4", "port2"));
            // Disconnect also accepts swapped ends. Only p1ch3 opens, and p2ch5 stays closed until
            // DisconnectAll frees port2.
            path.Disconnect("port1", "ch3");
            Assert.Throws<NoSuchPathException>(() => path.GetPath("ch3", "port1"));
            Assert.False(driver.Route.IsChannelClosed("p1ch3"));
            Assert.True(driver.Route.IsChannelClosed("p2ch5"));
            path.DisconnectAll();
            Assert.Equal(PathCapability.Available, path.CanConnect("ch4", "port2"));
            Assert.False(driver.Route.IsChannelClosed("p2ch5"));
            // Debounce is reported at once and the 10 ms wait returns. SetPath is refused.
            Assert.True(path.IsDebounced);
            path.WaitForDebounce(PrecisionTimeSpan.FromMilliseconds(10));
            Assert.Throws<OperationNotSupportedException>(() => path.SetPath(new[] { "ch1->port1" }));
        }

        [Fact]
        public void ThePathRulesRefuseWhatTheSwitchCannotDo()
        {
            KtMSwitch driver = OpenSimulated();
            IIviSwtchPath path = ((IIviSwtch)driver).Path;
            path.Connect("ch1", "port1");
            // Connecting the same pair in reverse order counts as an existing explicit connection.
            Assert.Throws<ExplicitConnectionExistsException>(() => path.Connect("port1", "ch1"));
            // Names match without regard to case, so ch2 and CH2 are one channel. Two channels, or
            // a port that does not exist, have no path between them.
            Assert.Throws<CannotConnectToItselfException>(() => path.Connect("ch2", "CH2"));
            Assert.Throws<PathNotFoundException>(() => path.Connect("ch2", "ch9"));
            Assert.Throws<PathNotFoundException>(() => path.Connect("ch2", "port7"));
            // ch17 is past the M9164A's ch16, so CanConnect reports Unsupported. ch2 cannot join
            // port1 while ch1 holds it.
            Assert.Equal(PathCapability.Unsupported, path.CanConnect("ch17", "port2"));
            Assert.Throws<ResourceInUseException>(() => path.Connect("ch2", "port1"));

            // Two source channels cannot be joined: CanConnect reports SourceConflict and Connect
            // throws.
            driver.Channels["ch4"].IsSourceChannel = true;
            driver.Channels["port2"].IsSourceChannel = true;
            Assert.Equal(PathCapability.SourceConflict, path.CanConnect("ch4", "port2"));
            Assert.Throws<AttemptToConnectSourcesException>(() => path.Connect("ch4", "port2"));

            // A configuration channel cannot be a path end from either side.
            driver.Channels["ch5"].IsConfigurationChannel = true;
            Assert.Equal(PathCapability.ChannelNotAvailable, path.CanConnect("ch5", "port2"));
            Assert.Throws<IsConfigurationChannelException>(() => path.Connect("port2", "ch5"));

            // A known but unconnected pair throws NoSuchPathException, an unknown name
            // ArgumentException, and a null name ArgumentNullException.
            Assert.Throws<NoSuchPathException>(() => path.Disconnect("ch6", "port2"));
            Assert.Throws<ArgumentException>(() => path.Disconnect("ch99", "port2"));
            Assert.Throws<ArgumentNullException>(() => path.Connect(null, "port2"));
        }

        [Fact]
        public void TheScannerRunsThroughItsListOnSoftwareTriggers()
        {
            KtMSwitch driver = OpenModule();
            IIviSwtchScan scan = ((IIviSwtch)driver).Scan;
            // ConfigureList keeps the list string as given, and the List setter then replaces it
            // with three entries.
            scan.ConfigureList("p1ch1;p1ch2,p2ch5", ScanMode.None);
            Assert.Equal("p1ch1;p1ch2,p2ch5", scan.List);
            scan.List = "p1ch1;p1ch2;p2ch3";
            scan.Input = "Software";
            scan.ScannerAdvancedOutput = "PxiTriggger4";
            scan.Delay = PrecisionTimeSpan.FromMilliseconds(200);
            scan.Continuous = false;
            Assert.Equal("Software", scan.Input);
            Assert.Equal("PxiTriggger4", scan.ScannerAdvancedOutput);
            Assert.Equal(200, scan.Delay.TotalMilliseconds);
            Assert.False(scan.Continuous);

            // Initiate closes the first entry at once, and each software trigger moves to the
            // next. With Continuous false, the trigger after the third entry ends the scan and the
            // wait returns.
            scan.Initiate();
            Assert.True(scan.IsScanning);
            Assert.True(driver.Route.IsChannelClosed("p1ch1"));
            scan.SendSoftwareTrigger();
            Assert.True(driver.Route.IsChannelClosed("p1ch2"));
            scan.SendSoftwareTrigger();
            Assert.True(driver.Route.IsChannelClosed("p2ch3"));
            scan.SendSoftwareTrigger();
            Assert.False(scan.IsScanning);
            scan.WaitForScanComplete(PrecisionTimeSpan.FromMilliseconds(100));

            scan.ConfigureTrigger(PrecisionTimeSpan.FromMilliseconds(20), "PxiTriggger1", "None");
            Assert.Equal("PxiTriggger1", scan.Input);
            Assert.Equal("None", scan.ScannerAdvancedOutput);
            Assert.Equal(20, scan.Delay.TotalMilliseconds);
            scan.Continuous = true;
            scan.Initiate();
            // With a PXI trigger as input, SendSoftwareTrigger throws. The continuous scan does
            // not complete within 20 ms, so the wait throws MaxTimeExceededException, and
            // afterwards the scan reads as stopped.
            Assert.Throws<Exception>(() => scan.SendSoftwareTrigger());
            Assert.Throws<MaxTimeExceededException>(() => scan.WaitForScanComplete(PrecisionTimeSpan.FromMilliseconds(20)));
            Assert.False(scan.IsScanning);
            // Abort stops a scan just initiated. Mode and NumberOfRows are refused.
            scan.Initiate();
            scan.Abort();
            Assert.False(scan.IsScanning);
            Assert.Throws<OperationNotSupportedException>(() => scan.Mode);
            Assert.Throws<OperationNotSupportedException>(() => scan.NumberOfRows);
        }

        [Fact]
        public void AScanDelayOverTwoHundredFiftyMillisecondsIsRefused()
        {
            IIviSwtchScan scan = ((IIviSwtch)OpenModule()).Scan;
            // On the module, 250 ms is accepted and 1100 ms is refused through both the property
            // and ConfigureTrigger, leaving 250 in place. External is refused as an input.
            scan.Delay = PrecisionTimeSpan.FromMilliseconds(250);
            Assert.Throws<Exception>(() => scan.Delay = PrecisionTimeSpan.FromMilliseconds(1100));
            Assert.Throws<Exception>(() => scan.ConfigureTrigger(PrecisionTimeSpan.FromMilliseconds(1100), "Software", "None"));
            Assert.Equal(250, scan.Delay.TotalMilliseconds);
            Assert.Throws<Exception>(() => scan.Input = "External");
        }

        [Fact]
        public void TheSimulatedScannerKeepsItsLastSettings()
        {
            IIviSwtchScan scan = ((IIviSwtch)OpenSimulated()).Scan;
            // The simulated scanner stores whatever is written, 1100 ms included. It starts with
            // no delay, Continuous on and an empty list, and reports scanning without Initiate.
            Assert.Equal(0, scan.Delay.TotalMilliseconds);
            scan.Delay = PrecisionTimeSpan.FromMilliseconds(1100);
            Assert.Equal(1100, scan.Delay.TotalMilliseconds);
            Assert.True(scan.Continuous);
            scan.Continuous = false;
            Assert.False(scan.Continuous);
            scan.Input = "PxiTriggger2";
            Assert.Equal("PxiTriggger2", scan.Input);
            Assert.Equal("", scan.List);
            Assert.True(scan.IsScanning);
        }

        [Fact]
        public void RouteDrivesTheRelaysOfEachBank()
        {
            KtMSwitch driver = OpenModule("M9165A");
            // GetBankState returns eight 0/1 entries for a bank, at index channel − 1. So p1ch3
            // sets index 2 of bank 1, and P2CH8 or p2ch8, matched without regard to case, is index
            // 7 of bank 2.
            driver.Route.CloseChannel("p1ch3");
            driver.Route.CloseChannel("p2ch8");
            Assert.Equal(new[] { 0, 0, 1, 0, 0, 0, 0, 0 }, driver.Route.GetBankState(1));
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 0, 1 }, driver.Route.GetBankState(2));
            Assert.True(driver.Route.IsChannelClosed("P2CH8"));
            Assert.False(driver.Route.IsChannelClosed("p1ch4"));
            // OpenBank(1) opens only bank 1, so p2ch8 stays closed. A comma list closes several
            // relays in one call, and OpenAll opens both banks.
            driver.Route.OpenBank(1);
            Assert.Equal(new int[8], driver.Route.GetBankState(1));
            Assert.True(driver.Route.IsChannelClosed("p2ch8"));
            driver.Route.CloseChannel("p1ch1,p2ch2");
            driver.Route.OpenAll();
            Assert.Equal(new int[8], driver.Route.GetBankState(2));
            // ch9 is past the M9165A's ch8. p1ch2,p2ch2 is refused, though p1ch1,p2ch2 was
            // accepted above.
            Assert.Throws<Exception>(() => driver.Route.CloseChannel("p1ch9"));
            Assert.Throws<Exception>(() => driver.Route.CloseChannel("p1ch2,p2ch2"));
        }

        [Fact]
        public void TemperatureControlStabilizesAfterAReset()
        {
            KtMSwitch driver = OpenModule();
            // The module reads as stabilized at open and not just after ResetTemperatureControl.
            // The test waits 1100 ms before expecting it stabilized again.
            Assert.True(driver.TempatureStability.IsTemperatureStabilized());
            driver.TempatureStability.ResetTemperatureControl();
            Assert.False(driver.TempatureStability.IsTemperatureStabilized());
            Thread.Sleep(1100);
            Assert.True(driver.TempatureStability.IsTemperatureStabilized());
        }

        [Fact]
        public void UtilityResetsTheModuleAndAnswersInSimulation()
        {
            KtMSwitch driver = OpenModule();
            ((IIviSwtch)driver).Path.Connect("ch3", "port1");
            // Reset opens the relays and clears the path table, so both the relay read and GetPath
            // show the connection gone. SelfTest, ErrorQuery and Disable are refused on the
            // module.
            driver.Utility.Reset();
            Assert.False(driver.Route.IsChannelClosed("p1ch3"));
            Assert.Throws<NoSuchPathException>(() => ((IIviSwtch)driver).Path.GetPath("ch3", "port1"));
            Assert.Throws<OperationNotSupportedException>(() => driver.Utility.SelfTest());
            Assert.Throws<OperationNotSupportedException>(() => driver.Utility.ErrorQuery());
            Assert.Throws<OperationNotSupportedException>(() => driver.Utility.Disable());

            KtMSwitch simulated = OpenSimulated("Simulate=1, RangeCheck=0");
            // In simulation, SelfTest and ErrorQuery return fixed code-0 results, compared as
            // values, and RangeCheck=0 turns range checking off.
            Assert.Equal(new SelfTestResult(0, "Self test passed."), simulated.Utility.SelfTest());
            Assert.Equal(new ErrorQueryResult(0, "No error."), simulated.Utility.ErrorQuery());
            simulated.Utility.Disable();
            Assert.False(simulated.DriverOperation.RangeCheck);
            Assert.Equal("PXI0::SIM::INSTR", simulated.DriverOperation.IOResourceDescriptor);
            // While this thread holds the lock, the simulated route reports p1ch1 closed, though
            // nothing closed it.
            using (simulated.Utility.Lock())
            {
                Assert.True(simulated.Route.IsChannelClosed("p1ch1"));
            }
        }
    }
}
