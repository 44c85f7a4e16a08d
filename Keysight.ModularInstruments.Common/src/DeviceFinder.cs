using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Ivi.ConfigServer.Interop;
using Keysight.ModularInstruments.Common.Sfp.Ivi;

namespace Keysight.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// Finds what the Connect dialog lists: the VISA instruments that match the discovery filter
    /// and the supported models, and the logical names of the IVI configuration store.
    /// </summary>
    public class DeviceFinder
    {
        private const int OpenTimeoutMs = 2000;
        private readonly KeysightIviConfigStore mConfigStore;
        private readonly string mDiscoveryFilter;
        private readonly Dictionary<string, string> mVidPidToModelMap;
        private readonly string mVisaLibrary;

        /// <param name="configStore">The store whose logical names are listed.</param>
        /// <param name="discoveryFilter">The VISA find expression, for example "?*INSTR".</param>
        /// <param name="vidPidToModelMap">Models of USB instruments that report no model name,
        /// keyed by vendor and product ID as they stand in the resource name, "0x2A8D::0x1F01".</param>
        /// <param name="visaLibrary">The VISA library to find with; empty for the default.</param>
        public DeviceFinder(KeysightIviConfigStore configStore, string discoveryFilter, Dictionary<string, string> vidPidToModelMap, string visaLibrary)
        {
            mConfigStore = configStore;
            mDiscoveryFilter = string.IsNullOrEmpty(discoveryFilter) ? "?*INSTR" : discoveryFilter;
            mVidPidToModelMap = vidPidToModelMap ?? new Dictionary<string, string>();
            mVisaLibrary = visaLibrary;
            Modules = new List<Module>();
            LogicalNames = new List<Module>();
            RunningDrivers = new List<Module>();
            RemoteModules = new List<Module>();
        }

        public List<Module> Modules { get; private set; }

        public List<Module> LogicalNames { get; private set; }

        /// <summary>Drivers already running in another front panel; none are discovered here.</summary>
        public List<Module> RunningDrivers { get; private set; }

        public List<Module> RemoteModules { get; private set; }

        /// <summary>Lists the local instruments of the given models (all when none) and the logical names.</summary>
        public void Find(List<string> models)
        {
            Modules = FindModules(mDiscoveryFilter, models);
            LogicalNames = FindLogicalNames();
        }

        /// <summary>Lists the instruments of the given models that a remote VISA server offers.</summary>
        public void Find(List<string> models, string remoteServerName, int remotePort)
        {
            RemoteModules = FindModules(string.Format("visa://{0}:{1}/{2}", remoteServerName, remotePort, mDiscoveryFilter), models);
        }

        /// <summary>Asks the running front panel that waits on the named event to come forward.</summary>
        public void LaunchLiveSfp(string liveSfpEventName)
        {
            EventWaitHandle liveSfp;
            if (EventWaitHandle.TryOpenExisting(liveSfpEventName, out liveSfp))
            {
                using (liveSfp)
                {
                    liveSfp.Set();
                }
            }
        }

        private List<Module> FindLogicalNames()
        {
            var names = new List<Module>();
            try
            {
                mConfigStore.Refresh();
            }
            catch (Exception)
            {
                // No readable store: no saved instruments.
                return names;
            }
            foreach (string name in mConfigStore.LogicalNameItems)
            {
                IviLogicalName logicalName = mConfigStore.GetLogicalName(name);
                var driverSession = logicalName.Session as IviDriverSession;
                names.Add(new Module
                {
                    ResourceName = name,
                    Model = logicalName.Session == null ? string.Empty : logicalName.Session.SoftwareModuleName,
                    AliasString = logicalName.Description ?? string.Empty,
                    IsLogicalInstrument = true,
                    Options = driverSession == null ? null : driverSession.DriverSetup,
                    Simulate = driverSession == null ? (bool?)null : driverSession.Simulate,
                });
            }
            return names;
        }

        private List<Module> FindModules(string expression, List<string> models)
        {
            var modules = new List<Module>();
            int defaultRM, findList, count;
            var resource = new StringBuilder(256);
            try
            {
                AbsIO.OpenLibrary(mVisaLibrary);
                if (AbsIO.viOpenDefaultRM(out defaultRM) != AbsIO.VI_SUCCESS
                    || AbsIO.viFindRsrc(defaultRM, expression, out findList, out count, resource) != AbsIO.VI_SUCCESS)
                {
                    return modules;
                }
                for (int i = 0; i < count; i++)
                {
                    if (i > 0 && AbsIO.viFindNext(findList, resource) != AbsIO.VI_SUCCESS)
                    {
                        break;
                    }
                    Module module = Describe(defaultRM, resource.ToString());
                    if (models == null || models.Count == 0 || models.Any(m => module.Model.IndexOf(m, StringComparison.OrdinalIgnoreCase) >= 0))
                    {
                        modules.Add(module);
                    }
                }
                AbsIO.viClose(findList);
            }
            catch (DllNotFoundException)
            {
                // No VISA on this machine: no instruments to list.
            }
            return modules;
        }

        private Module Describe(int defaultRM, string resourceName)
        {
            var module = new Module { ResourceName = resourceName };
            short intfType = 0, intfNum = 0;
            var rsrcClass = new StringBuilder(256);
            var expanded = new StringBuilder(256);
            var alias = new StringBuilder(256);
            if (AbsIO.viParseRsrcEx(defaultRM, resourceName, ref intfType, ref intfNum, rsrcClass, expanded, alias) == AbsIO.VI_SUCCESS)
            {
                module.AliasString = alias.ToString();
            }
            int vi;
            if (AbsIO.viOpen(defaultRM, resourceName, AbsIO.VI_NO_LOCK, OpenTimeoutMs, out vi) == AbsIO.VI_SUCCESS)
            {
                var model = new StringBuilder(256);
                short slot, chassis;
                if (AbsIO.viGetAttribute(vi, AbsIO.VI_ATTR_MODEL_NAME, model) == AbsIO.VI_SUCCESS)
                {
                    module.Model = model.ToString();
                }
                if (AbsIO.viGetAttribute(vi, AbsIO.VI_ATTR_SLOT, out slot) == AbsIO.VI_SUCCESS && slot >= 0)
                {
                    module.SlotNo = slot.ToString();
                }
                if (AbsIO.viGetAttribute(vi, AbsIO.VI_ATTR_PXI_CHASSIS, out chassis) == AbsIO.VI_SUCCESS && chassis >= 0)
                {
                    module.ChassisNo = chassis.ToString();
                }
                AbsIO.viClose(vi);
            }
            string mapped;
            if (string.IsNullOrEmpty(module.Model) && mVidPidToModelMap.TryGetValue(VidPid(resourceName), out mapped))
            {
                module.Model = mapped;
            }
            return module;
        }

        /// <summary>The "0xVVVV::0xPPPP" part of a USB resource name, else an empty string.</summary>
        private static string VidPid(string resourceName)
        {
            string[] parts = resourceName.Split(new[] { "::" }, StringSplitOptions.None);
            return parts.Length > 2 ? parts[1] + "::" + parts[2] : string.Empty;
        }
    }
}
