using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    /// <summary>
    /// A record's properties by field name. Reading a name the record has no field for gives
    /// null.
    /// </summary>
    public class RecordPropertyCollection : IEnumerable<KeyValuePair<string, RecordProperty>>
    {
        private readonly object syncRoot = new object();
        private readonly Dictionary<string, RecordProperty> properties = new Dictionary<string, RecordProperty>();

        public RecordPropertyCollection()
        {
        }

        /// <summary>
        /// A property for each field of the table.
        /// </summary>
        public RecordPropertyCollection(ZalriVioTableSchema table)
        {
            foreach (var field in table.GetFields())
            {
                Add(field.Name, new RecordProperty(field));
            }
        }

        public RecordProperty this[string name]
        {
            get
            {
                RecordProperty property;
                return TryGetValue(name, out property) ? property : null;
            }
            set
            {
                lock (syncRoot)
                {
                    properties[name] = value;
                }
            }
        }

        /// <summary>
        /// The named property, or null when the record has no such field.
        /// </summary>
        public RecordProperty GetProperty(string name)
        {
            return this[name];
        }

        public int Count
        {
            get
            {
                lock (syncRoot)
                {
                    return properties.Count;
                }
            }
        }

        public virtual ICollection<string> Keys
        {
            get
            {
                lock (syncRoot)
                {
                    return properties.Keys.ToList();
                }
            }
        }

        public ICollection<RecordProperty> Values
        {
            get
            {
                lock (syncRoot)
                {
                    return properties.Values.ToList();
                }
            }
        }

        public void Add(string name, RecordProperty property)
        {
            lock (syncRoot)
            {
                properties.Add(name, property);
            }
        }

        public bool ContainsKey(string name)
        {
            RecordProperty property;
            return TryGetValue(name, out property);
        }

        public bool TryGetValue(string name, out RecordProperty property)
        {
            property = null;
            if (name == null)
            {
                return false;
            }
            lock (syncRoot)
            {
                return TryGetValueInternal(name, out property);
            }
        }

        /// <summary>
        /// The value of the named property, or null when the record has no such field.
        /// </summary>
        public object GetPropertyValue(string name)
        {
            RecordProperty property;
            return TryGetValue(name, out property) ? property.Value : null;
        }

        /// <summary>
        /// Releases the stored values that hold resources (counters) and empties the collection.
        /// </summary>
        public void Dispose()
        {
            List<RecordProperty> stored;
            lock (syncRoot)
            {
                stored = properties.Values.Where(p => p.IsValueProperty()).ToList();
                properties.Clear();
            }
            foreach (var property in stored)
            {
                (property.Value as IDisposable)?.Dispose();
            }
        }

        protected virtual bool TryGetValueInternal(string name, out RecordProperty property)
        {
            return properties.TryGetValue(name, out property);
        }

        /// <summary>
        /// Gives each property its first value: a virtual field gets the getter its builder makes
        /// for this record, a stored field gets the initial value of its adapter.
        /// </summary>
        public virtual void CreateDefualtValues(CacheCreationContext context)
        {
            foreach (var property in Values)
            {
                InitProperty(property, context);
            }
        }

        internal static void InitProperty(RecordProperty property, CacheCreationContext context)
        {
            var field = property.MetaData;
            if (field.GetterBuilder != null)
            {
                property.Getter = field.GetterBuilder.BuildGetter(context);
            }
            else
            {
                property.Value = field.Adapter.CreateCacheObject(field, context);
            }
        }

        public IEnumerator<KeyValuePair<string, RecordProperty>> GetEnumerator()
        {
            List<KeyValuePair<string, RecordProperty>> copy;
            lock (syncRoot)
            {
                copy = properties.ToList();
            }
            return copy.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
