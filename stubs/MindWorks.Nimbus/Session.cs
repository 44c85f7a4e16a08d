// Stand-in for the core of the MindWorks Nimbus driver framework: the session of an open driver
// and its initialization options, parsed from the option string the drivers' constructors take.
using System;
using System.Collections.Generic;
using System.Linq;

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
        public bool SimulationEnabled { get; set; }

        public bool CacheEnabled { get; set; }

        public bool RangeCheckEnabled { get; set; }

        public bool QueryInstrumentStatusEnabled { get; set; }

        public bool InterchangeCheckEnabled { get; set; }

        public int LogLevel { get; set; }

        public string DriverSetup { get; set; }

        /// <summary>
        /// Parses "name=value" options separated by commas; names ignore case and booleans are
        /// 1, 0, true or false. DriverSetup takes the rest of the string, commas included.
        /// </summary>
        internal static InitOptions Parse(string options)
        {
            var result = new InitOptions { CacheEnabled = true, RangeCheckEnabled = true, InterchangeCheckEnabled = true, DriverSetup = "" };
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
