// Stand-in for the core of the MindWorks Nimbus driver framework: the default implementation of
// the IVI inherent capabilities that the drivers hand their inherent members to.
using System;
using System.Reflection;
using Ivi.Driver;

namespace MindWorks.Nimbus
{
    internal sealed class DefaultImplementation
    {
        internal DefaultImplementation(Driver driver)
        {
            Inherent = new InherentImplementation(driver);
        }

        internal InherentImplementation Inherent { get; private set; }
    }

    internal sealed class InherentImplementation
    {
        private readonly Driver driver;

        internal InherentImplementation(Driver driver)
        {
            this.driver = driver;
        }

        private Session Session
        {
            get { return driver.Session; }
        }

        internal IIviDriverOperation DriverOperation
        {
            get { return (IIviDriverOperation)driver; }
        }

        internal IIviDriverIdentity Identity
        {
            get { return (IIviDriverIdentity)driver; }
        }

        internal IIviDriverUtility Utility
        {
            get { return (IIviDriverUtility)driver; }
        }

        internal void Close()
        {
            driver.CloseSession();
        }

        internal string InstrumentManufacturer { get { return Session.InstrumentManufacturer; } }

        internal string InstrumentModel { get { return Session.InstrumentModel; } }

        internal string InstrumentFirmwareRevision { get { return Session.InstrumentFirmwareRevision; } }

        internal string Identifier { get { return driver.GetType().Name; } }

        /// <summary>The IVI.NET specification version the drivers follow (1.0).</summary>
        internal int SpecificationMajorVersion { get { return 1; } }

        internal int SpecificationMinorVersion { get { return 0; } }

        internal string[] GetSupportedInstrumentModels()
        {
            return InstrumentModelsAttribute.SupportedModels(driver.GetType());
        }

        /// <summary>No driver declares IVI class group capabilities, so the list is empty.</summary>
        internal string[] GetGroupCapabilities()
        {
            return new string[0];
        }

        internal string LogicalName { get { return Session.LogicalName; } }

        internal string IOResourceDescriptor { get { return Session.ResourceDescriptor; } }

        internal bool Cache
        {
            get { return Session.InitOptions.CacheEnabled; }
            set { Session.InitOptions.CacheEnabled = value; }
        }

        internal bool QueryInstrumentStatus
        {
            get { return Session.InitOptions.QueryInstrumentStatusEnabled; }
            set { Session.InitOptions.QueryInstrumentStatusEnabled = value; }
        }

        internal bool RangeCheck
        {
            get { return Session.InitOptions.RangeCheckEnabled; }
            set { Session.InitOptions.RangeCheckEnabled = value; }
        }

        /// <summary>A simulated session cannot be switched to the instrument: it has no I/O open.</summary>
        internal bool Simulate
        {
            get { return Session.InitOptions.SimulationEnabled; }
            set
            {
                if (Session.InitOptions.SimulationEnabled && !value)
                {
                    throw new InvalidOperationException("Simulation cannot be turned off after the session was initialized in simulation.");
                }
                Session.InitOptions.SimulationEnabled = value;
            }
        }

        internal string DriverSetup { get { return Session.InitOptions.DriverSetup; } }

        /// <summary>No interchangeability state is recorded, so there is nothing to reset.</summary>
        internal void ResetInterchangeCheck()
        {
        }

        internal void InvalidateAllAttributes()
        {
            driver.CacheValues.Clear();
        }

        /// <summary>
        /// In this stub only the driver's Reset runs. No further default values are applied
        /// afterwards, as IVI's Reset With Defaults would do.
        /// </summary>
        internal void ResetWithDefaults()
        {
            ((IIviDriverUtility)driver).Reset();
        }

        internal IIviDriverLock Lock()
        {
            return driver.SessionLock.Acquire();
        }

        internal IIviDriverLock Lock(PrecisionTimeSpan maxTime)
        {
            return driver.SessionLock.Acquire(maxTime);
        }

        internal string Description
        {
            get { return AssemblyValue<AssemblyDescriptionAttribute>(a => a.Description); }
        }

        internal string Revision
        {
            get { return AssemblyValue<AssemblyInformationalVersionAttribute>(a => a.InformationalVersion); }
        }

        internal string Vendor
        {
            get { return AssemblyValue<AssemblyCompanyAttribute>(a => a.Company); }
        }

        private string AssemblyValue<T>(Func<T, string> read) where T : Attribute
        {
            T attribute = driver.GetType().Assembly.GetCustomAttribute<T>();
            return attribute == null ? "" : read(attribute);
        }
    }
}
