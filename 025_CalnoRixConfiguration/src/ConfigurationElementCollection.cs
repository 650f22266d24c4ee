/*
 * Holds configuration elements of one type in a ConfigurationItemDictionary, where they are looked
 * up and removed by name, ignoring case, through lowercased keys. Add and Remove pass through to
 * that dictionary, which gives unnamed items a GUID name and replaces an item stored under the
 * same lowercased name. The protected-data methods walk a copy of the values and pass the renderer
 * to each element, and GetSortedElements returns an array ordered by name.
 */
using System.Collections.Generic;

using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Serialization;
using CalnoRix.Configuration.Security;

namespace CalnoRix.Configuration
{
    [DataContract]
    public class ConfigurationElementCollection<T> : IProtectedDataHolder where T : ConfigurationElement
    {
        private ConfigurationItemDictionary<T> _items = null;

        public ConfigurationElementCollection()
        {
            Items = new ConfigurationItemDictionary<T>();
        }


        /// <summary>
        /// Setting this replaces the backing dictionary outright, so code holding the old instance
        /// no longer sees changes made through the collection.
        /// </summary>
        [DataMember]
        public ConfigurationItemDictionary<T> Items
        {
            get { return _items; }
            set { _items = value; }
        }

        /// <summary>
        /// Get all the values in the collection
        /// </summary>
        public IEnumerable<T> Values
        {
            get
            {
                // A new list is built on each read, so callers can add or remove items while
                // iterating the result.
                List<T> newValues = new List<T>();
                newValues.AddRange(Items.Values);
                return newValues;
            }
        }

        /// <summary>
        /// Accessor property for accessign the values inside the collection
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public T this[string key]
        {
            get
            {
                // Keys are stored lowercased, so the lookup lowercases too: "Main" finds the entry
                // stored as "main". A null key becomes empty, and a missing key yields default(T),
                // which is null for these elements.
                key = (key ?? String.Empty).ToLower();
                T result = default(T);
                bool isValueOk = Items.TryGetValue(key, out result);
                return result;
            }
        }

        /// <summary>
        /// Add an item to already existed ConfigurationItemDictionary
        /// </summary>
        /// <param name="item"></param>
        public void Add(T item)
        {
            Items.Add(item);
        }


        /// <summary>
        /// Removes one object with the required key 
        /// </summary>
        /// <param name="key"></param>
        public void Remove(string key)
        {
            Items.RemoveItem(key);
        }




        #region IProtectedDataHolder Members

        public void PrepareForSubmission(IDataRenderProvider renderer)
        {
            foreach (T rItem in Values)
            {
                rItem.PrepareForSubmission(renderer);
            }
        }

        public void ParseProtectedData(IDataRenderProvider renderer)
        {
            foreach (T rItem in Values)
            {
                rItem.ParseProtectedData(renderer);
            }
        }

        #endregion

        public T[] GetSortedElements()
        {
            List<T> list = new List<T>();
            list.AddRange(this.Values);
            // Elements whose Name is null sort ahead of named ones, and two null names compare
            // equal; named elements are ordered by string.CompareTo, which is culture-sensitive.
            list.Sort(delegate(T element1, T element2)
            {
                if (element1 == null && element2 == null) return 0;
                if (element2 == null) return 1;
                if (element1.Name != null)
                    return element1.Name.CompareTo(element2.Name);
                if (element2.Name == null)
                    return 0;
                return -1;
            }
            );
            return list.ToArray();
        }
    }
}
