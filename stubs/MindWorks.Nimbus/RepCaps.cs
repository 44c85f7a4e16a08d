// Stand-in for the core of the MindWorks Nimbus driver framework: repeated capabilities and
// their collections, created on first use from the [PhysicalNames] of the repeated capability.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MindWorks.Nimbus
{
    internal abstract class RepCap : DriverNode
    {
        public string Name { get; internal set; }

        public string PhysicalName { get; internal set; }
    }

    internal abstract class RepCapCollection<T> : DriverNode, IEnumerable<T> where T : RepCap, new()
    {
        private readonly string repCapName;
        private readonly List<T> items = new List<T>();

        protected RepCapCollection(DriverNode parent, string repCapName)
        {
            Root = parent.Root;
            Session = parent.Session;
            this.repCapName = repCapName;
        }

        public T this[string name]
        {
            get
            {
                T item = items.FirstOrDefault(i => i.Name == name);
                if (item == null)
                {
                    throw new ArgumentException(string.Format("Unknown {0} name \"{1}\".", repCapName, name), "name");
                }
                return item;
            }
        }

        public int Count
        {
            get { return items.Count; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>Adds the static names of the repeated capability's [PhysicalNames].</summary>
        protected virtual void GetDynamicRepCapNames(string repCapName, IList<string> physicalNames)
        {
            PhysicalNamesAttribute names = typeof(T).GetCustomAttribute<PhysicalNamesAttribute>();
            if (names == null)
            {
                return;
            }
            foreach (string name in names.Names.Split(',').Select(n => n.Trim()).Where(n => n.Length > 0))
            {
                physicalNames.Add(name);
            }
        }

        internal override void InitNode()
        {
            var names = new List<string>();
            GetDynamicRepCapNames(repCapName, names);
            foreach (string name in names)
            {
                var item = new T { Name = name, PhysicalName = name, Root = Root, Session = Session };
                items.Add(item);
                item.InitNode();
            }
        }
    }

    /// <summary>Creates the collection of a repeated capability X, the class XCollection, once.</summary>
    internal sealed class CollectionStyleRepCaps
    {
        private readonly Driver driver;
        private readonly Dictionary<Type, object> collections = new Dictionary<Type, object>();

        internal CollectionStyleRepCaps(Driver driver)
        {
            this.driver = driver;
        }

        internal object this[Type repCapType]
        {
            get
            {
                object collection;
                if (!collections.TryGetValue(repCapType, out collection))
                {
                    Type collectionType = repCapType.Assembly.GetType(repCapType.FullName + "Collection", true);
                    var node = (DriverNode)Activator.CreateInstance(collectionType, driver, repCapType.Name);
                    node.InitNode();
                    collections[repCapType] = collection = node;
                }
                return collection;
            }
        }
    }
}
