// Stand-in for the IVI Foundation's configuration server interop (Ivi.ConfigServer.Interop.dll):
// the store's classes and collections, kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ivi.ConfigServer.Interop
{
    /// <summary>
    /// A collection of named store entries. Entries are found by name or by 1-based index, as in
    /// the configuration server; a name or index not there throws. Collections over the same
    /// list share it, so a driver session added to DriverSessions is a session of Sessions too.
    /// </summary>
    public class IviCollection<T> : IEnumerable<T> where T : class, IIviNamed
    {
        private readonly List<IIviNamed> items;

        internal IviCollection(List<IIviNamed> items)
        {
            this.items = items;
        }

        public int Count
        {
            get { return items.OfType<T>().Count(); }
        }

        public T this[object nameOrIndex]
        {
            get
            {
                T item = nameOrIndex is int
                    ? items.OfType<T>().ElementAtOrDefault((int)nameOrIndex - 1)
                    : items.OfType<T>().FirstOrDefault(i => i.Name == nameOrIndex as string);
                if (item == null)
                {
                    throw new ArgumentException(string.Format("The configuration store has no {0} \"{1}\".", typeof(T).Name, nameOrIndex));
                }
                return item;
            }
        }

        public void Add(T item)
        {
            if (items.Any(i => i.Name == item.Name))
            {
                throw new ArgumentException(string.Format("The configuration store already has a {0} \"{1}\".", typeof(T).Name, item.Name));
            }
            items.Add(item);
        }

        /// <summary>Removes an entry given itself, its name or its 1-based index.</summary>
        public void Remove(object itemOrName)
        {
            items.Remove(itemOrName as T ?? this[itemOrName]);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.OfType<T>().ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class IviLogicalNameClass : IviLogicalName
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public IviSession Session { get; set; }
    }

    public class IviSessionClass : IviSession
    {
        private readonly List<IIviNamed> dataComponents = new List<IIviNamed>();

        public IviSessionClass()
        {
            DataComponents = new IviCollection<IIviDataComponent>(dataComponents);
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public IviHardwareAsset HardwareAsset { get; set; }
        public IviSoftwareModule SoftwareModule { get; set; }
        public IviCollection<IIviDataComponent> DataComponents { get; private set; }

        public string SoftwareModuleName
        {
            get { return SoftwareModule == null ? "" : SoftwareModule.Name; }
        }
    }

    public class IviDriverSessionClass : IviSessionClass, IviDriverSession
    {
        private readonly List<IIviNamed> virtualNames = new List<IIviNamed>();

        public IviDriverSessionClass()
        {
            VirtualNames = new IviCollection<IviVirtualName>(virtualNames);
            DriverSetup = "";
        }

        public bool Cache { get; set; }
        public string DriverSetup { get; set; }
        public bool InterchangeCheck { get; set; }
        public bool QueryInstrStatus { get; set; }
        public bool RangeCheck { get; set; }
        public bool RecordCoercions { get; set; }
        public bool Simulate { get; set; }
        public IviCollection<IviVirtualName> VirtualNames { get; private set; }
    }

    public class IviHardwareAssetClass : IviHardwareAsset
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string IOResourceDescriptor { get; set; }
    }

    public class IviSoftwareModuleClass : IviSoftwareModule
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string SupportedInstrumentModels { get; set; }
    }

    public class IviDataComponentClass : IIviDataComponent
    {
        public string Name { get; set; }
    }

    public class IviVirtualNameClass : IviVirtualName
    {
        public string Name { get; set; }
        public string MapTo { get; set; }
    }
}
