/*
 * Exercises the parts of the front-panel library that run without a window: the configuration
 * store class, the device finder, unit multipliers and the error log. The constructor writes a
 * store file under a fresh temp-folder name and points IVI_CONFIG_STORE at it, and every store the
 * tests load reads that file. Dispose clears that variable and ABSIO_RESOURCES and deletes the
 * file. xUnit builds a new instance per test, so each test starts from the same store contents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ivi.ConfigServer.Interop;
using Keysight.ModularInstruments.Common.Sfp;
using Keysight.ModularInstruments.Common.Sfp.Ivi;
using Xunit;

namespace DriverTests
{
    /// <summary>The front-panel library's logic that runs without WPF, over a store file of the test's own.</summary>
    public class FrontPanelTests : IDisposable
    {
        /// <summary>
        /// One logical name, MyChassis, leads through session Chassis to its hardware asset and the
        /// KtPUsbChassis module. KtMSwitch has a module entry but no session yet.
        /// </summary>
        private const string Store = @"<IviConfigStore>
  <SoftwareModule Name='KtMSwitch' SupportedInstrumentModels='M9164A,M9165A' />
  <SoftwareModule Name='KtPUsbChassis' SupportedInstrumentModels='P6001A' />
  <HardwareAsset Name='Chassis' IOResourceDescriptor='USB0::CH0001::INSTR' />
  <DriverSession Name='Chassis' HardwareAsset='Chassis' SoftwareModule='KtPUsbChassis' Simulate='true' DriverSetup='Model=P6001A' />
  <LogicalName Name='MyChassis' Description='Rack chassis' Session='Chassis' />
</IviConfigStore>";

        private readonly string storeFile = Path.Combine(Path.GetTempPath(), "IviConfigStore-" + Guid.NewGuid() + ".xml");

        public FrontPanelTests()
        {
            File.WriteAllText(storeFile, Store);
            Environment.SetEnvironmentVariable("IVI_CONFIG_STORE", storeFile);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("IVI_CONFIG_STORE", null);
            Environment.SetEnvironmentVariable("ABSIO_RESOURCES", null);
            File.Delete(storeFile);
        }

        [Fact]
        public void TheConfigStoreSavesAndReloadsALogicalInstrument()
        {
            // A fresh instance that only loads the file sees MySwitch, so
            // CreateOrReplaceLogicalInstrument writes the store at once. Its session and hardware
            // asset both take the logical name.
            var store = new KeysightIviConfigStore();
            store.Load();
            Assert.Equal(new[] { "MyChassis" }, store.LogicalNameItems);
            store.CreateOrReplaceLogicalInstrument("MySwitch", "Bench switch", "KtMSwitch", "PXI0::CHASSIS1::SLOT2::INDEX0::INSTR", "Model=M9165A", true, null);

            var reloaded = new KeysightIviConfigStore();
            reloaded.Load();
            Assert.Equal(new[] { "MyChassis", "MySwitch" }, reloaded.LogicalNameItems);
            reloaded.LogicalName = "MySwitch";
            Assert.Equal("MySwitch", reloaded.SessionName);
            Assert.Equal("KtMSwitch", reloaded.SoftwareModuleName);
            Assert.Equal("MySwitch", reloaded.HardwareAssetName);
            IviDriverSession session = reloaded.GetDriverSession("MySwitch");
            Assert.True(session.Simulate);
            Assert.Equal("Model=M9165A", session.DriverSetup);
            Assert.Equal("PXI0::CHASSIS1::SLOT2::INDEX0::INSTR", reloaded.GetHardwareAsset("MySwitch").IOResourceDescriptor);

            // Replacing keeps one entry of each kind and takes the new values.
            reloaded.CreateOrReplaceLogicalInstrument("MySwitch", "Moved switch", "KtMSwitch", "PXI0::CHASSIS1::SLOT5::INDEX0::INSTR", "", false, null);
            Assert.Equal(2, reloaded.ConfigStore.HardwareAssets.Count);
            Assert.False(reloaded.GetDriverSession("MySwitch").Simulate);
            Assert.Equal("Moved switch", reloaded.GetLogicalName("MySwitch").Description);

            // DeleteLogicalInstrument removes the logical name, its session and its hardware
            // asset, as a fresh load shows, leaving only the chassis session. GetSession and
            // GetHardwareAsset return null for missing names.
            reloaded.DeleteLogicalInstrument("MySwitch");
            var afterDelete = new KeysightIviConfigStore();
            afterDelete.Load();
            Assert.Equal(new[] { "MyChassis" }, afterDelete.LogicalNameItems);
            Assert.Null(afterDelete.GetSession("MySwitch"));
            Assert.Null(afterDelete.GetHardwareAsset("MySwitch"));
            Assert.Equal(1, afterDelete.ConfigStore.DriverSessions.Count);

            // While another holder keeps the store's lock, both directions time out as such.
            using (var held = new ManualResetEvent(false))
            using (var release = new ManualResetEvent(false))
            {
                // The holder takes the named mutex, signals held, and keeps it until release is
                // set. The Timeout failures below show that both Load and Save wait on that same
                // mutex.
                var holder = new Thread(() =>
                {
                    using (var mutex = new Mutex(false, "{C2F098F6-B74B-4F5B-A3A1-7B9E2CCD6F35}"))
                    {
                        mutex.WaitOne();
                        held.Set();
                        release.WaitOne();
                        mutex.ReleaseMutex();
                    }
                });
                holder.Start();
                // Waiting on held ensures the mutex is taken before Load and Save try it.
                // Assert.Throws<Exception> demands that exact type, so both throw a plain
                // Exception.
                held.WaitOne();
                Assert.StartsWith("Timeout", Assert.Throws<Exception>(() => afterDelete.Load()).Message);
                Assert.StartsWith("Timeout", Assert.Throws<Exception>(() => afterDelete.Save()).Message);
                release.Set();
                holder.Join();
            }
        }

        [Fact]
        public void TheRequiredSoftwareModuleFiltersTheLogicalNames()
        {
            var store = new KeysightIviConfigStore();
            store.Load();
            store.CreateLogicalName("Orphan", "", null);
            store.CreateOrReplaceLogicalInstrument("MySwitch", "", "KtMSwitch", "PXI0::1::INSTR", "", false, null);
            // RequiredSoftwareModule keeps the logical names whose session uses a matching module,
            // and a session-less name like Orphan stays in. It acts as a pattern: ^KtP keeps
            // MyChassis, whose module starts with KtP, and drops MySwitch.
            store.RequiredSoftwareModule = "KtMSwitch";
            Assert.Equal(new[] { "Orphan", "MySwitch" }, store.LogicalNameItems);
            store.RequiredSoftwareModule = "^KtP";
            Assert.Equal(new[] { "MyChassis", "Orphan" }, store.LogicalNameItems);
            store.RequiredSoftwareModule = "KtPUsbChassis";
            // SupportedInstrumentModels gives the matching module's model list, or an empty string
            // when no module matches.
            Assert.Equal("P6001A", store.SupportedInstrumentModels);
            store.RequiredSoftwareModule = "Nothing";
            Assert.Equal("", store.SupportedInstrumentModels);
            // Indexing LogicalNames by a missing name throws ArgumentException, unlike the Get
            // methods above, which return null.
            Assert.Throws<ArgumentException>(() => store.ConfigStore.LogicalNames["Missing"]);
        }

        [Fact]
        public void TheDeviceFinderListsTheLogicalNamesOfTheStore()
        {
            var finder = new DeviceFinder(new KeysightIviConfigStore(), "?*INSTR", null, "");
            finder.Find(new List<string> { "P6001A" });
            // The store's one logical name becomes a Module. Its resource name comes from the
            // logical name, alias from its description, model from the session's software module,
            // options from DriverSetup, and Simulate from the session.
            Module chassis = Assert.Single(finder.LogicalNames);
            Assert.Equal("MyChassis", chassis.ResourceName);
            Assert.Equal("Rack chassis", chassis.AliasString);
            Assert.Equal("KtPUsbChassis", chassis.Model);
            Assert.True(chassis.IsLogicalInstrument);
            Assert.Equal("Model=P6001A", chassis.Options);
            Assert.True(chassis.Simulate.Value);
            // The VISA stand-in's one module is no P6001A.
            Assert.Empty(finder.Modules);

            // With the store file deleted, Find lists no logical names instead of throwing.
            File.Delete(storeFile);
            finder.Find(new List<string>());
            Assert.Empty(finder.LogicalNames);
        }

        /// <summary>
        /// Entries are resource=model pairs separated by semicolons: two local PXI modules and one
        /// behind a remote VISA server.
        /// </summary>
        private const string VisaResources = "PXI0::CHASSIS1::SLOT2::INDEX0::INSTR=M9164A;PXI0::CHASSIS2::SLOT5::INDEX0::INSTR=M9165A;"
            + "visa://labpc:4000/PXI0::CHASSIS1::SLOT7::INDEX0::INSTR=M9165A";

        [Fact]
        public void TheDeviceFinderListsTheLocalVisaInstrumentsOfTheGivenModels()
        {
            Environment.SetEnvironmentVariable("ABSIO_RESOURCES", VisaResources);
            var finder = new DeviceFinder(new KeysightIviConfigStore(), "?*INSTR", null, "");
            // Only the local M9165A matches, and the remote entry is left out of Modules. SlotNo
            // and ChassisNo come from the SLOT5 and CHASSIS2 parts of the resource, and the alias
            // is empty.
            finder.Find(new List<string> { "M9165A" });
            Module module = Assert.Single(finder.Modules);
            Assert.Equal("PXI0::CHASSIS2::SLOT5::INDEX0::INSTR", module.ResourceName);
            Assert.Equal("M9165A", module.Model);
            Assert.Equal("5", module.SlotNo);
            Assert.Equal("2", module.ChassisNo);
            Assert.Equal("", module.AliasString);

            // An empty model list applies no model filter, so both local modules are listed but
            // the remote one still is not. The USB?*INSTR pattern matches none of the PXI
            // resources.
            finder.Find(new List<string>());
            Assert.Equal(new[] { "M9164A", "M9165A" }, finder.Modules.Select(m => m.Model));

            var usbFinder = new DeviceFinder(new KeysightIviConfigStore(), "USB?*INSTR", null, "");
            usbFinder.Find(new List<string>());
            Assert.Empty(usbFinder.Modules);
        }

        [Fact]
        public void TheDeviceFinderListsOnlyTheRemoteServersInstruments()
        {
            Environment.SetEnvironmentVariable("ABSIO_RESOURCES", VisaResources);
            var finder = new DeviceFinder(new KeysightIviConfigStore(), "?*INSTR", null, "");
            // The host and port select a server: RemoteModules holds only that server's resources
            // of the wanted models, with slot 7 and chassis 1 read from the resource. Another host
            // yields none.
            finder.Find(new List<string> { "M9165A" }, "labpc", 4000);
            Module module = Assert.Single(finder.RemoteModules);
            Assert.Equal("visa://labpc:4000/PXI0::CHASSIS1::SLOT7::INDEX0::INSTR", module.ResourceName);
            Assert.Equal("7", module.SlotNo);
            Assert.Equal("1", module.ChassisNo);

            finder.Find(new List<string>(), "otherpc", 4000);
            Assert.Empty(finder.RemoteModules);
        }

        [Fact]
        public void UnitMultipliersScaleDisplayedValuesToBaseUnits()
        {
            // Multiplier turns a displayed value into base units: 2.5 GHz × 1e9 gives 2.5e9, and
            // 250 µs × 1e-6 gives 250e-6, compared to 15 decimal places. One GHz is a thousand
            // MHz.
            Assert.Equal(2.5e9, 2.5 * UnitMultiplier.UNIT_GHZ.Multiplier);
            Assert.Equal(250e-6, 250 * UnitMultiplier.UNIT_US.Multiplier, 15);
            Assert.Equal(UnitMultiplier.UNIT_MHZ.Multiplier * 1000, UnitMultiplier.UNIT_GHZ.Multiplier);
            // Degrees scale to radians: 180 × π/180 = π, to four places. dBm is not scaled, and a
            // default UnitMultiplier has empty DisplayUnits.
            Assert.Equal(Math.PI, 180 * UnitMultiplier.UNIT_DEG.Multiplier, 4);
            Assert.Equal(1.0, UnitMultiplier.UNIT_DBM.Multiplier);
            Assert.Equal("", new UnitMultiplier().DisplayUnits);
        }

        [Fact]
        public void TheErrorLogKeepsTheMostRecentErrors()
        {
            // With MaxQueueSize 2, the third error evicts the first. History starts with a line
            // naming the count, each line ends with CRLF, and Clear empties it, header included.
            var log = new ErrorLog { MaxQueueSize = 2 };
            log.LogError("first");
            log.LogError("second");
            log.LogError("third");
            Assert.Equal("(History includes most recent 2 errors)\r\nsecond\r\nthird\r\n", log.History);
            log.Clear();
            Assert.Equal("", log.History);
        }
    }
}
