// Stand-in for the core of the MindWorks Nimbus driver framework: the session of an open driver
// and its initialization options, parsed from the option string the drivers' constructors take,
// over those of the IVI configuration store when the resource name is a logical name there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ivi.ConfigServer.Interop;

namespace MindWorks.Nimbus
{
    internal sealed class Session
    {
        private readonly Dictionary<string, string> virtualNames = new Dictionary<string, string>();

        internal Session(string resourceName, InitOptions initOptions)
        {
            ResourceDescriptor = resourceName;
            LogicalName = "";
            InitOptions = initOptions;
            InstrumentManufacturer = "";
            InstrumentModel = "";
            InstrumentSerialNumber = "";
            InstrumentFirmwareRevision = "";
        }

        /// <summary>
        /// Opens the session of a resource name. A logical name of the configuration store gives
        /// the resource descriptor of its session's hardware asset, its driver session's options
        /// as defaults under the option string, and its virtual names; any other name is the
        /// resource descriptor itself.
        /// </summary>
        internal static Session Open(string resourceName, string options)
        {
            IviLogicalName logicalName = FindLogicalName(resourceName);
            if (logicalName == null)
            {
                return new Session(resourceName, InitOptions.Parse(options, new InitOptions()));
            }
            IviSession storeSession = logicalName.Session;
            if (storeSession == null)
            {
                throw new ArgumentException(string.Format("The logical name {0} has no session in the IVI configuration store.", resourceName), "resourceName");
            }
            var driverSession = storeSession as IviDriverSession;
            var session = new Session(storeSession.HardwareAsset == null ? "" : storeSession.HardwareAsset.IOResourceDescriptor,
                InitOptions.Parse(options, driverSession == null ? new InitOptions() : new InitOptions(driverSession)));
            session.LogicalName = resourceName;
            if (driverSession != null)
            {
                foreach (IviVirtualName virtualName in driverSession.VirtualNames)
                {
                    session.virtualNames[virtualName.Name] = virtualName.MapTo;
                }
            }
            return session;
        }

        private static IviLogicalName FindLogicalName(string name)
        {
            var store = new IviConfigStoreClass();
            if (!File.Exists(store.MasterLocation))
            {
                return null;
            }
            store.Deserialize(store.MasterLocation);
            return store.LogicalNames.FirstOrDefault(n => n.Name == name);
        }

        public InitOptions InitOptions { get; private set; }

        public string LogicalName { get; internal set; }

        public string ResourceDescriptor { get; internal set; }

        public string InstrumentManufacturer { get; set; }

        public string InstrumentModel { get; set; }

        public string InstrumentSerialNumber { get; set; }

        public string InstrumentFirmwareRevision { get; set; }

        /// <summary>Returns the physical name a virtual name stands for, or the name itself.</summary>
        public string TranslateVirtualName(string name)
        {
            string physicalName;
            return virtualNames.TryGetValue(name, out physicalName) ? physicalName : name;
        }
    }

    internal sealed class InitOptions
    {
        /// <summary>The documented defaults: cache, range check and interchange check on.</summary>
        internal InitOptions()
        {
            CacheEnabled = true;
            RangeCheckEnabled = true;
            InterchangeCheckEnabled = true;
            DriverSetup = "";
        }

        internal InitOptions(IviDriverSession session)
        {
            SimulationEnabled = session.Simulate;
            CacheEnabled = session.Cache;
            RangeCheckEnabled = session.RangeCheck;
            QueryInstrumentStatusEnabled = session.QueryInstrStatus;
            InterchangeCheckEnabled = session.InterchangeCheck;
            RecordCoercionsEnabled = session.RecordCoercions;
            DriverSetup = session.DriverSetup ?? "";
        }

        public bool SimulationEnabled { get; set; }

        public bool CacheEnabled { get; set; }

        public bool RangeCheckEnabled { get; set; }

        public bool QueryInstrumentStatusEnabled { get; set; }

        public bool InterchangeCheckEnabled { get; set; }

        public bool RecordCoercionsEnabled { get; set; }

        public int LogLevel { get; set; }

        public string DriverSetup { get; set; }

        /// <summary>
        /// Parses "name=value" options separated by commas over the defaults given; names ignore
        /// case and booleans are 1, 0, true or false. DriverSetup takes the rest of the string,
        /// commas included.
        /// </summary>
        internal static InitOptions Parse(string options, InitOptions result)
        {
            string[] items = (options ?? "").Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].Trim().Length == 0)
                {
                    continue;
                }
                int equals = items[i].IndexOf('=');
                if (equals < 0)
                {
                    throw new ArgumentException(string.Format("The option \"{0}\" has no value.", items[i].Trim()), "options");
                }
                string name = items[i].Substring(0, equals).Trim();
                string value = items[i].Substring(equals + 1).Trim();
                switch (name.ToLowerInvariant())
                {
                    case "simulate": result.SimulationEnabled = ParseBool(name, value); break;
                    case "cache": result.CacheEnabled = ParseBool(name, value); break;
                    case "rangecheck": result.RangeCheckEnabled = ParseBool(name, value); break;
                    case "queryinstrumentstatus": result.QueryInstrumentStatusEnabled = ParseBool(name, value); break;
                    case "interchangecheck": result.InterchangeCheckEnabled = ParseBool(name, value); break;
                    case "recordcoercions": result.RecordCoercionsEnabled = ParseBool(name, value); break;
                    case "loglevel":
                        int level;
                        if (!int.TryParse(value, out level) || level < 0 || level > 3)
                        {
                            throw new ArgumentException(string.Format("LogLevel must be 0 to 3, not \"{0}\".", value), "options");
                        }
                        result.LogLevel = level;
                        break;
                    case "driversetup":
                        result.DriverSetup = string.Join(",", new[] { items[i].Substring(equals + 1) }.Concat(items.Skip(i + 1))).Trim();
                        return result;
                    default:
                        throw new ArgumentException(string.Format("Unknown option \"{0}\".", name), "options");
                }
            }
            return result;
        }

        private static bool ParseBool(string name, string value)
        {
            switch (value.ToLowerInvariant())
            {
                case "1":
                case "true":
                    return true;
                case "0":
                case "false":
                    return false;
                default:
                    throw new ArgumentException(string.Format("The option {0} takes 1, 0, true or false, not \"{1}\".", name, value), "options");
            }
        }

        /// <summary>Finds "key=value" among the DriverSetup entries, separated by semicolons.</summary>
        internal string GetDriverSetupValue(string key)
        {
            foreach (string entry in DriverSetup.Split(';'))
            {
                int equals = entry.IndexOf('=');
                if (equals > 0 && string.Equals(entry.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return entry.Substring(equals + 1).Trim();
                }
            }
            return null;
        }
    }
}
