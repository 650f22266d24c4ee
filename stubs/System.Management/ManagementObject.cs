// Stands in for System.Management's objects (ManagementBaseObject, ManagementObject,
// ManagementClass, their properties and collections), scope and searcher: WQL queries answered
// from the repository that the WMI_REPOSITORY environment variable names (see Repository.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.Management
{
    public class PropertyData
    {
        internal PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; set; }
    }

    public class PropertyDataCollection : IEnumerable
    {
        internal readonly List<PropertyData> Items = new List<PropertyData>();

        /// <summary>Names are matched case-insensitively, as WMI does; an unknown name is NotFound.</summary>
        public virtual PropertyData this[string propertyName]
        {
            get
            {
                return Find(propertyName) ?? throw new ManagementException(ManagementStatus.NotFound, "Not found: " + propertyName);
            }
        }

        public int Count => Items.Count;

        internal PropertyData Find(string name) => Items.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));

        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }

    public class ManagementBaseObject
    {
        internal ManagementBaseObject(string className, IEnumerable<KeyValuePair<string, object>> properties)
        {
            ClassName = className;
            foreach (var p in properties)
                Properties.Items.Add(new PropertyData(p.Key, p.Value));
        }

        internal string ClassName { get; }

        public virtual PropertyDataCollection Properties { get; } = new PropertyDataCollection();

        /// <summary>Setting a property the object lacks adds it (method parameters are built so).</summary>
        public object this[string propertyName]
        {
            get => Properties[propertyName].Value;
            set
            {
                var property = Properties.Find(propertyName);
                if (property == null)
                    Properties.Items.Add(new PropertyData(propertyName, value));
                else
                    property.Value = value;
            }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(string wmiNamespace, string className, IDictionary<string, object> instance, IEnumerable<KeyValuePair<string, object>> properties)
            : base(className, properties)
        {
            Namespace = wmiNamespace;
            Instance = instance;
        }

        internal string Namespace { get; }

        /// <summary>The repository's instance this object was read from (null for a class).</summary>
        internal IDictionary<string, object> Instance { get; }

        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            return new ManagementBaseObject("__PARAMETERS", new KeyValuePair<string, object>[0]);
        }

        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            var args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            if (inParameters != null)
                foreach (PropertyData p in inParameters.Properties)
                    args[p.Name] = p.Value;
            return Repository.Current.Invoke(this, methodName, args);
        }

        public object InvokeMethod(string methodName, object[] args)
        {
            return InvokeMethod(methodName, null, null)["ReturnValue"];
        }

        /// <summary>
        /// The objects of the class that this one hosts: CIM_SystemDevice associates a system with
        /// the devices whose SystemName is its Name.
        /// </summary>
        public ManagementObjectCollection GetRelated(string relatedClass)
        {
            var name = Properties.Find("Name")?.Value as string;
            return new ManagementObjectCollection(Repository.Current.Query(Namespace, relatedClass, null,
                i => i.TryGetValue("SystemName", out var system) && string.Equals(system as string, name, StringComparison.OrdinalIgnoreCase)));
        }
    }

    public class ManagementClass : ManagementObject
    {
        public ManagementClass(ManagementScope scope, ManagementPath path, ObjectGetOptions options)
            : base(scope.NamespaceName, path.Path, null, new KeyValuePair<string, object>[0])
        {
            Repository.Current.Connect(scope.NamespaceName);
        }
    }

    public class ManagementObjectCollection : ICollection, IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public int Count => objects.Count;
        public bool IsSynchronized => false;
        public object SyncRoot => this;

        public void CopyTo(Array array, int index) => ((ICollection)objects).CopyTo(array, index);

        public ManagementObjectEnumerator GetEnumerator() => new ManagementObjectEnumerator(objects.GetEnumerator());

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
        }

        public class ManagementObjectEnumerator : IEnumerator, IDisposable
        {
            private List<ManagementObject>.Enumerator inner;

            internal ManagementObjectEnumerator(List<ManagementObject>.Enumerator inner)
            {
                this.inner = inner;
            }

            public ManagementBaseObject Current => inner.Current;
            object IEnumerator.Current => inner.Current;
            public bool MoveNext() => inner.MoveNext();
            public void Reset() => throw new InvalidOperationException();
            public void Dispose() => inner.Dispose();
        }
    }

    public class ManagementScope
    {
        public ManagementScope(string path) : this(path, null)
        {
        }

        public ManagementScope(string path, ConnectionOptions options)
        {
            // \\server\root\cimv2 and root\cimv2 name the same namespace: the repository is this machine's.
            var p = (path ?? @"root\cimv2").Replace('/', '\\');
            if (p.StartsWith(@"\\"))
                p = p.Substring(p.IndexOf('\\', 2) + 1);
            NamespaceName = p;
            Options = options;
        }

        internal string NamespaceName { get; }
        public ConnectionOptions Options { get; set; }

        public void Connect() => Repository.Current.Connect(NamespaceName);
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly ObjectQuery query;

        public ManagementObjectSearcher(string queryString) : this(new ManagementScope(null), new ObjectQuery(queryString))
        {
        }

        public ManagementObjectSearcher(string scope, string queryString) : this(new ManagementScope(scope), new ObjectQuery(queryString))
        {
        }

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query) : this(scope, query, null)
        {
        }

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query, EnumerationOptions options)
        {
            Scope = scope;
            this.query = query;
        }

        public ManagementScope Scope { get; set; }

        public ManagementObjectCollection Get() => new ManagementObjectCollection(Repository.Current.Select(Scope.NamespaceName, query.QueryString));

        public void Dispose()
        {
        }
    }
}
