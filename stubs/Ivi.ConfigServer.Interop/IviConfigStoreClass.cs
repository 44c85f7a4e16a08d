// Stand-in for the IVI Foundation's configuration server interop (Ivi.ConfigServer.Interop.dll):
// the configuration store, read from and written to an XML file of its own plain format.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Ivi.ConfigServer.Interop
{
    /// <summary>
    /// The store. Its master file is the one the environment variable IVI_CONFIG_STORE names,
    /// else IviConfigurationStore.xml in the folder .ivi of the user's home. ActualLocation is
    /// the file last deserialized, the master file before that.
    /// </summary>
    public class IviConfigStoreClass : IviConfigStore
    {
        public const string LocationVariable = "IVI_CONFIG_STORE";

        private readonly List<IIviNamed> logicalNames = new List<IIviNamed>();
        private readonly List<IIviNamed> sessions = new List<IIviNamed>();
        private readonly List<IIviNamed> hardwareAssets = new List<IIviNamed>();
        private readonly List<IIviNamed> softwareModules = new List<IIviNamed>();
        private string actualLocation;

        public IviConfigStoreClass()
        {
            LogicalNames = new IviCollection<IviLogicalName>(logicalNames);
            Sessions = new IviCollection<IviSession>(sessions);
            DriverSessions = new IviCollection<IviDriverSession>(sessions);
            HardwareAssets = new IviCollection<IviHardwareAsset>(hardwareAssets);
            SoftwareModules = new IviCollection<IviSoftwareModule>(softwareModules);
        }

        public IviCollection<IviLogicalName> LogicalNames { get; private set; }
        public IviCollection<IviSession> Sessions { get; private set; }
        public IviCollection<IviDriverSession> DriverSessions { get; private set; }
        public IviCollection<IviHardwareAsset> HardwareAssets { get; private set; }
        public IviCollection<IviSoftwareModule> SoftwareModules { get; private set; }

        public string MasterLocation
        {
            get
            {
                // The real configuration server keeps its master location in the registry, while
                // this stub never reads the registry.
                string location = Environment.GetEnvironmentVariable(LocationVariable);
                return string.IsNullOrEmpty(location)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ivi", "IviConfigurationStore.xml")
                    : location;
            }
        }

        public string ActualLocation
        {
            get { return actualLocation ?? MasterLocation; }
        }

        /// <summary>Replaces the store's contents with those of the file.</summary>
        public void Deserialize(string location)
        {
            XElement root = XDocument.Load(location).Root;
            foreach (List<IIviNamed> list in new[] { logicalNames, sessions, hardwareAssets, softwareModules })
            {
                list.Clear();
            }
            foreach (XElement e in root.Elements("SoftwareModule"))
            {
                SoftwareModules.Add(new IviSoftwareModuleClass { Name = Text(e, "Name"), Description = Text(e, "Description"), SupportedInstrumentModels = Text(e, "SupportedInstrumentModels") });
            }
            foreach (XElement e in root.Elements("HardwareAsset"))
            {
                HardwareAssets.Add(new IviHardwareAssetClass { Name = Text(e, "Name"), Description = Text(e, "Description"), IOResourceDescriptor = Text(e, "IOResourceDescriptor") });
            }
            foreach (XElement e in root.Elements().Where(e => e.Name == "Session" || e.Name == "DriverSession"))
            {
                IviSessionClass session = e.Name == "Session" ? new IviSessionClass() : ReadDriverSession(e);
                session.Name = Text(e, "Name");
                session.Description = Text(e, "Description");
                session.HardwareAsset = Find(HardwareAssets, e, "HardwareAsset");
                session.SoftwareModule = Find(SoftwareModules, e, "SoftwareModule");
                foreach (XElement component in e.Elements("DataComponent"))
                {
                    session.DataComponents.Add(new IviDataComponentClass { Name = Text(component, "Name") });
                }
                Sessions.Add(session);
            }
            foreach (XElement e in root.Elements("LogicalName"))
            {
                LogicalNames.Add(new IviLogicalNameClass { Name = Text(e, "Name"), Description = Text(e, "Description"), Session = Find(Sessions, e, "Session") });
            }
            actualLocation = location;
        }

        public void Serialize(string location)
        {
            var root = new XElement("IviConfigStore",
                SoftwareModules.Select(m => new XElement("SoftwareModule", Attributes(m.Name, m.Description), new XAttribute("SupportedInstrumentModels", m.SupportedInstrumentModels ?? ""))),
                HardwareAssets.Select(a => new XElement("HardwareAsset", Attributes(a.Name, a.Description), new XAttribute("IOResourceDescriptor", a.IOResourceDescriptor ?? ""))),
                Sessions.Select(WriteSession),
                LogicalNames.Select(n => new XElement("LogicalName", Attributes(n.Name, n.Description), Reference("Session", n.Session))));
            string folder = Path.GetDirectoryName(Path.GetFullPath(location));
            Directory.CreateDirectory(folder);
            new XDocument(root).Save(location);
        }

        private static IviDriverSessionClass ReadDriverSession(XElement e)
        {
            var session = new IviDriverSessionClass
            {
                Cache = Flag(e, "Cache"),
                DriverSetup = Text(e, "DriverSetup"),
                InterchangeCheck = Flag(e, "InterchangeCheck"),
                QueryInstrStatus = Flag(e, "QueryInstrStatus"),
                RangeCheck = Flag(e, "RangeCheck"),
                RecordCoercions = Flag(e, "RecordCoercions"),
                Simulate = Flag(e, "Simulate"),
            };
            foreach (XElement virtualName in e.Elements("VirtualName"))
            {
                session.VirtualNames.Add(new IviVirtualNameClass { Name = Text(virtualName, "Name"), MapTo = Text(virtualName, "MapTo") });
            }
            return session;
        }

        private static XElement WriteSession(IviSession session)
        {
            var element = new XElement(session is IviDriverSession ? "DriverSession" : "Session", Attributes(session.Name, session.Description),
                Reference("HardwareAsset", session.HardwareAsset), Reference("SoftwareModule", session.SoftwareModule),
                session.DataComponents.Select(c => new XElement("DataComponent", new XAttribute("Name", c.Name))));
            var driverSession = session as IviDriverSession;
            if (driverSession != null)
            {
                element.Add(new XAttribute("Cache", driverSession.Cache), new XAttribute("DriverSetup", driverSession.DriverSetup ?? ""),
                    new XAttribute("InterchangeCheck", driverSession.InterchangeCheck), new XAttribute("QueryInstrStatus", driverSession.QueryInstrStatus),
                    new XAttribute("RangeCheck", driverSession.RangeCheck), new XAttribute("RecordCoercions", driverSession.RecordCoercions),
                    new XAttribute("Simulate", driverSession.Simulate),
                    driverSession.VirtualNames.Select(v => new XElement("VirtualName", new XAttribute("Name", v.Name), new XAttribute("MapTo", v.MapTo ?? ""))));
            }
            return element;
        }

        private static object[] Attributes(string name, string description)
        {
            return new object[] { new XAttribute("Name", name ?? ""), new XAttribute("Description", description ?? "") };
        }

        private static XAttribute Reference(string attribute, IIviNamed entry)
        {
            return entry == null ? null : new XAttribute(attribute, entry.Name);
        }

        private static string Text(XElement e, string attribute)
        {
            return (string)e.Attribute(attribute) ?? "";
        }

        private static bool Flag(XElement e, string attribute)
        {
            return (bool?)e.Attribute(attribute) ?? false;
        }

        /// <summary>Resolves a reference by name; an entry the file does not define throws.</summary>
        private static T Find<T>(IviCollection<T> collection, XElement e, string attribute) where T : class, IIviNamed
        {
            string name = (string)e.Attribute(attribute);
            return string.IsNullOrEmpty(name) ? null : collection[name];
        }
    }
}
