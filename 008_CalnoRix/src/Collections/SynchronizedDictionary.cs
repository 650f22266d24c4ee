/*
 * Wraps an sxSerializedDictionary<K, V> so that each generic and non-generic dictionary member
 * runs while holding one private lock object. SyncRoot hands out that same object, so callers can
 * make several calls act as one step. Keys, Values and enumeration return copies built under the
 * lock, so callers can walk them without holding it while other threads keep writing. The
 * protected virtual hooks are called with the lock already held, so overrides run inside it.
 * ReadXml and WriteXml store the inner dictionary inside an "inner" element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CalnoRix.Collections
{
    [Serializable]
    public class SynchronizedDictionary<K, V> : IDictionary<K, V>, IDictionary, ISynchronizedCollection, IXmlSerializable
    {
        #region Private Fields

        /// <summary>
        /// Holds all entries. ReadXml replaces it wholesale, so members read it through this field
        /// each time instead of keeping a reference.
        /// </summary>
        private sxSerializedDictionary<K, V> innerDict;
        /// <summary>
        /// The only object this class locks on. It is created per instance, so two dictionaries
        /// never block each other.
        /// </summary>
        private object guard = new object();

        #endregion

        public SynchronizedDictionary()
        {
            this.innerDict = new sxSerializedDictionary<K, V>();
        }
        /// <summary>
        /// The comparer goes straight to the inner dictionary and decides key equality for lookups
        /// until ReadXml replaces that dictionary.
        /// </summary>
        public SynchronizedDictionary(IEqualityComparer<K> comparer)
        {
            this.innerDict = new sxSerializedDictionary<K, V>(comparer);
        }



        #region IDictionary<K, V> Members

        /// <summary>
        /// Because this is the same object the members lock on, an outside lock on SyncRoot blocks
        /// every member. Monitor locks are reentrant, so the same thread can still call members
        /// inside such a block.
        /// </summary>
        public object SyncRoot
        {
            get
            {
                return this.guard;
            }
        }

        public void Add(K key, V value)
        {
            lock (this.SyncRoot)
            {
                this.innerDict.Add(key, value);
            }
        }

        public virtual bool ContainsKey(K key)
        {
            lock (this.SyncRoot)
            {
                return this.innerDict.ContainsKey(key);
            }
        }

        public ICollection<K> Keys
        {
            get
            {
                return this.GetKeysCollection();
            }
        }
        /// <summary>
        /// Copies the keys under the lock and returns the list after releasing it. The list is a
        /// snapshot: later adds or removes do not show in it, and editing it leaves the dictionary
        /// unchanged.
        /// </summary>
        protected virtual List<K> GetKeysCollection()
        {
            List<K> list = new List<K>();
            lock (this.SyncRoot)
            {
                list.AddRange(this.innerDict.Keys);
            }
            return list;
        }

        public bool Remove(K key)
        {
            lock (this.SyncRoot)
            {
                return this.innerDict.Remove(key);
            }
        }

        public bool TryGetValue(K key, out V value)
        {
            lock (this.SyncRoot)
            {
                return this.TryGetValueInternal(key, out value);
            }
        }
        /// <summary>
        /// Called from TryGetValue with the lock already held, so an override runs inside it.
        /// </summary>
        protected virtual bool TryGetValueInternal(K key, out V value)
        {
            return this.innerDict.TryGetValue(key, out value);
        }

        public ICollection<V> Values
        {
            get
            {
                return this.GetValuesCollection();
            }
        }
        /// <summary>
        /// Follows the same snapshot rule as GetKeysCollection, applied to values.
        /// </summary>
        protected virtual List<V> GetValuesCollection()
        {
            List<V> list = new List<V>();
            lock (this.SyncRoot)
            {
                list.AddRange(this.innerDict.Values);
            }
            return list;
        }

        public V this[K key]
        {
            get
            {
                lock (this.SyncRoot)
                {
                    return QueryIndexerValue(key);
                }
            }
            set
            {
                lock (this.SyncRoot)
                {
                    SetIndexerValue(key, value);
                }
            }
        }
        /// <summary>
        /// Runs under the indexer's lock. What happens on a missing key is left to the inner
        /// indexer.
        /// </summary>
        protected virtual V QueryIndexerValue(K key)
        {
            return this.innerDict[key];
        }
        /// <summary>
        /// Runs under the indexer's lock.
        /// </summary>
        protected virtual void SetIndexerValue(K key, V value)
        {
            this.innerDict[key] = value;
        }

        #endregion

        #region ICollection<KeyValuePair<K, V>> Members

        /// <summary>
        /// Goes through Add(K, V), so the pair is inserted under the same lock and with the same
        /// duplicate-key behaviour.
        /// </summary>
        public void Add(KeyValuePair<K, V> item)
        {
            this.Add(item.Key, item.Value);
        }

        public void Clear()
        {
            lock (this.SyncRoot)
            {
                this.innerDict.Clear();
            }
        }

        /// <summary>
        /// Only the lookup is locked. The value comparison afterwards works on the value
        /// TryGetValue returned.
        /// </summary>
        public bool Contains(KeyValuePair<K, V> item)
        {
            V value;
            if (this.TryGetValue(item.Key, out value))
            {
                // A stored null matches only a null item value; otherwise Equals decides. For
                // example, stored 5 with item 5 gives true, and stored null with item 5 gives
                // false.
                return value?.Equals(item.Value) ?? item.Value == null;
            }
            return false;
        }

        public void CopyTo(KeyValuePair<K, V>[] array, int arrayIndex)
        {
            // Writes entries in the inner dictionary's order into consecutive slots from
            // arrayIndex. An array that is too short throws partway through, after the earlier
            // slots have been written.
            lock (this.SyncRoot)
            {
                foreach (KeyValuePair<K, V> kvp in this.innerDict)
                {
                    array[arrayIndex] = kvp;
                    arrayIndex++;
                }
            }
        }

        public int Count
        {
            get
            {
                lock (this.SyncRoot)
                {
                    return this.innerDict.Count;
                }
            }
        }

        public bool IsReadOnly
        {
            get
            {
                // Always writable through the generic interface.
                return false; 
            }
        }

        public bool Remove(KeyValuePair<K, V> item)
        {
            // Contains and Remove each take and release the lock separately, so another thread can
            // change the entry between them. Callers who need check and removal as one step can
            // hold SyncRoot around this call.
            return this.Contains(item) ? this.Remove(item.Key) : false;
        }

        #endregion

        #region IEnumerable<KeyValuePair<K, V>> Members

        /// <summary>
        /// The enumerator walks a copy, so it never sees writes that happen during iteration.
        /// </summary>
        public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
        {
            return this.CloneInnerDict().GetEnumerator();
        }
        /// <summary>
        /// Holds the lock only while copying. The copy is a plain Dictionary built with the default
        /// key comparer.
        /// </summary>
        protected virtual Dictionary<K, V> CloneInnerDict()
        {
            Dictionary<K, V> d = new Dictionary<K, V>();
            lock (this.SyncRoot)
            {
                foreach (KeyValuePair<K, V> pair in this.innerDict)
                {
                    d.Add(pair.Key, pair.Value);
                }
            }
            return d;
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region IDictionary Members

        /// <summary>
        /// Non-generic members forward to the inner dictionary's IDictionary implementation under
        /// the same lock, which leaves key and value type checks to it.
        /// </summary>
        void IDictionary.Add(object key, object value)
        {
            lock (this.SyncRoot)
            {
                ((IDictionary)this.innerDict).Add(key, value);
            }
        }

        void IDictionary.Clear()
        {
            lock (this.SyncRoot)
            {
                ((IDictionary)this.innerDict).Clear();
            }
        }

        bool IDictionary.Contains(object key)
        {
            lock (this.SyncRoot)
            {
                return ((IDictionary)this.innerDict).Contains(key);
            }
        }

        /// <summary>
        /// Enumerates a snapshot, like the generic enumerator.
        /// </summary>
        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            return ((IDictionary)this.CloneInnerDict()).GetEnumerator();
        }

        bool IDictionary.IsFixedSize
        {
            get
            {
                lock (this.SyncRoot)
                {
                    return ((IDictionary)this.innerDict).IsFixedSize;
                }
            }
        }

        bool IDictionary.IsReadOnly
        {
            get
            {
                lock (this.SyncRoot)
                {
                    return (((IDictionary)this.innerDict).IsReadOnly);
                }
            }
        }

        /// <summary>
        /// Returns the same kind of List&lt;K&gt; snapshot as the generic Keys.
        /// </summary>
        ICollection IDictionary.Keys
        {
            get
            {
                return this.GetKeysCollection();
            }
        }

        void IDictionary.Remove(object key)
        {
            lock (this.SyncRoot)
            {
                ((IDictionary)this.innerDict).Remove(key);
            }
        }

        ICollection IDictionary.Values
        {
            get
            {
                return this.GetValuesCollection();
            }
        }

        object IDictionary.this[object key]
        {
            get
            {
                lock (this.SyncRoot)
                {
                    return ((IDictionary)this.innerDict)[key];
                }
            }
            set
            {
                lock (this.SyncRoot)
                {
                    ((IDictionary)this.innerDict)[key] = value;
                }
            }
        }

        #endregion

        #region ICollection Members

        void ICollection.CopyTo(Array array, int index)
        {
            lock (this.SyncRoot)
            {
                ((ICollection)this.innerDict).CopyTo(array, index);
            }
        }

        /// <summary>
        /// Delegates to Count, which takes the lock.
        /// </summary>
        int ICollection.Count
        {
            get
            {
                return this.Count;
            }
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                // Reports true because each member takes the lock itself.
                return true; 
            }
        }

        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            // No schema is supplied; ReadXml and WriteXml define the XML shape.
            return null;
        }

        /// <summary>
        /// Expects the reader on the element that wraps WriteXml's output and consumes that element
        /// entirely, end tag included. It does not take the lock.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // Captured before Read, because Read moves past the start tag. An empty element has no
            // end tag to consume, so the method returns and leaves the current entries as they
            // were.
            bool isEmptyElement = reader.IsEmptyElement;
            bool elementRead = reader.Read();

            if (isEmptyElement)
            {
                return;
            }
            System.Xml.Serialization.XmlSerializer keyValueSerializer = new System.Xml.Serialization.XmlSerializer(typeof(sxSerializedDictionary<K, V>));
            reader.ReadStartElement("inner");
            // The as cast yields null when the content is not this dictionary type. The fallback
            // keeps the field non-null so later calls do not fail on it.
            this.innerDict = keyValueSerializer.Deserialize(reader) as sxSerializedDictionary<K, V>;
            if (this.innerDict == null)
            {
                this.innerDict = new sxSerializedDictionary<K, V>();
            }

            // First closes "inner", then the wrapping element.
            reader.ReadEndElement();

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            // Writes only the "inner" element, without taking the lock; the wrapping element comes
            // from whatever code serializes this object.
            System.Xml.Serialization.XmlSerializer keyValueSerializer = new System.Xml.Serialization.XmlSerializer(typeof(sxSerializedDictionary<K, V>));

            writer.WriteStartElement("inner");
            keyValueSerializer.Serialize(writer, this.innerDict);
            writer.WriteEndElement();
        }

        #endregion
    }


    #region ISynchronizedDictionary
    /// <summary>
    /// Interface for <b>SynchronizedDictionary</b>: A synchronized Dictionary for which a guard object can be used.
    /// </summary>
    public interface ISynchronizedCollection 
    {
        /// <summary>
        /// The object to lock on so that several calls can be grouped into one step.
        /// </summary>
        object SyncRoot
        {
            get;
        }
    }
    #endregion

}
