/*
 * Opens the switch and chassis drivers by logical name rather than by resource, through a store
 * file the constructor writes to the temp folder and names in IVI_CONFIG_STORE. Each logical name
 * leads to a driver session, which supplies the module, the hardware asset's resource descriptor,
 * options and, for the switch, a virtual channel name. The constructor also clears
 * KTMSWITCH_MODULE and writes a registry value. Dispose clears the variable and deletes the file.
 */
using System;
using System.IO;
using Ivi.Driver;
using Keysight.KtMSwitch;
using Keysight.KtPUsbChassis;
using Microsoft.Win32;
using Xunit;

namespace DriverTests
{
    /// <summary>Both drivers opened by the logical names of a configuration store file the test writes.</summary>
    public class LogicalNameTests : IDisposable
    {
        /// <summary>
        /// Both chassis sessions share one asset. SimulatedChassis sets Simulate, Cache and
        /// DriverSetup, while ChassisSession sets none, so it opens unsimulated.
        /// </summary>
        private const string Store = @"<IviConfigStore>
  <SoftwareModule Name='KtMSwitch' SupportedInstrumentModels='M9164A,M9165A' />
  <SoftwareModule Name='KtPUsbChassis' SupportedInstrumentModels='P6001A' />
  <HardwareAsset Name='SwitchAsset' IOResourceDescriptor='PXI0::CHASSIS1::SLOT2::INDEX0::INSTR' />
  <HardwareAsset Name='ChassisAsset' IOResourceDescriptor='USB0::CH0001::INSTR' />
  <DriverSession Name='SwitchSession' HardwareAsset='SwitchAsset' SoftwareModule='KtMSwitch' RangeCheck='true'>
    <VirtualName Name='input3' MapTo='p1ch3' />
  </DriverSession>
  <DriverSession Name='SimulatedChassis' HardwareAsset='ChassisAsset' SoftwareModule='KtPUsbChassis' Simulate='true' Cache='true' DriverSetup='Trace=0' />
  <DriverSession Name='ChassisSession' HardwareAsset='ChassisAsset' SoftwareModule='KtPUsbChassis' />
  <LogicalName Name='MySwitch' Session='SwitchSession' />
  <LogicalName Name='MySimulatedChassis' Session='SimulatedChassis' />
  <LogicalName Name='MyChassis' Session='ChassisSession' />
</IviConfigStore>";

        private readonly string storeFile = Path.Combine(Path.GetTempPath(), "IviConfigStore-" + Guid.NewGuid() + ".xml");

        public LogicalNameTests()
        {
            File.WriteAllText(storeFile, Store);
            Environment.SetEnvironmentVariable("IVI_CONFIG_STORE", storeFile);
            // The variable is process-wide and the switch tests set it, so clearing it here keeps
            // their module settings out of these opens.
            Environment.SetEnvironmentVariable("KTMSWITCH_MODULE", null);
            // Registry.SetValue creates the key if missing and writes IngotLibraryPath as the full
            // path of libIngIO.so in the test's base directory.
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Keysight\RemotePxi\USBPxi\CurrentVersion", "IngotLibraryPath",
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libIngIO.so"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("IVI_CONFIG_STORE", null);
            File.Delete(storeFile);
        }

        [Fact]
        public void TheSwitchOpensByLogicalNameAndRoutesItsVirtualChannels()
        {
            // The switch session sets only RangeCheck, and both Simulate and Cache read false.
            var driver = new KtMSwitch("MySwitch", false, false);
            Assert.Equal("MySwitch", driver.DriverOperation.LogicalName);
            Assert.Equal("PXI0::CHASSIS1::SLOT2::INDEX0::INSTR", driver.DriverOperation.IOResourceDescriptor);
            Assert.False(driver.DriverOperation.Simulate);
            Assert.False(driver.DriverOperation.Cache);
            Assert.True(driver.DriverOperation.RangeCheck);
            // Closing input3 closes p1ch3, the channel the session maps it to, as both reads show.
            driver.Route.CloseChannel("input3");
            Assert.True(driver.Route.IsChannelClosed("input3"));
            Assert.True(driver.Route.IsChannelClosed("p1ch3"));
        }

        [Fact]
        public void TheChassisOpensByLogicalNameWithTheSessionsOptionsUnderTheOptionString()
        {
            // Session options apply where the option string leaves them out, but the string wins:
            // Cache=0 overrides the session's Cache='true'.
            var simulated = new KtPUsbChassis("MySimulatedChassis", true, false);
            Assert.True(simulated.DriverOperation.Simulate);
            Assert.True(simulated.DriverOperation.Cache);
            Assert.Equal("Trace=0", simulated.DriverOperation.DriverSetup);
            Assert.Equal("MySimulatedChassis", simulated.DriverOperation.LogicalName);
            Assert.Equal("USB0::CH0001::INSTR", simulated.DriverOperation.IOResourceDescriptor);
            Assert.Equal("Sim0000", simulated.System.SerialNumber);
            Assert.False(new KtPUsbChassis("MySimulatedChassis", true, false, "Cache=0").DriverOperation.Cache);

            // ChassisSession is unsimulated, so the serial number and host ID are those the opened
            // chassis reports, not Sim0000 and an empty string.
            var chassis = new KtPUsbChassis("MyChassis", true, false);
            Assert.False(chassis.DriverOperation.Simulate);
            Assert.Equal("MY56001234", chassis.System.SerialNumber);
            Assert.Equal("P6001A,MY56001234,XCH0001", chassis.System.HostID);
        }

        [Fact]
        public void AnUnknownNameIsTakenAsAResourceAndFailsAsOne()
        {
            // A name missing from the store is taken as a resource descriptor. The switch fails
            // with a plain Exception about an invalid VISA resource string, and the chassis fails
            // with KtPUsbChassisException.
            Assert.Contains("Invalid VISA resource string", Assert.Throws<Exception>(() => new KtMSwitch("NoSuchName", false, false)).Message);
            Assert.StartsWith("Specified chassis not found", Assert.Throws<KtPUsbChassisException>(() => new KtPUsbChassis("NoSuchName", false, false)).Message);
        }
    }
}
