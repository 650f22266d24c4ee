/*
 * Stores configuration elements keyed by their lowercased Name and gives the dictionary a custom
 * XML form. WriteXml takes a locked snapshot and writes each entry as an Item element with a Key
 * attribute and a Value element holding the element serialized by an XmlSerializer for T. ReadXml
 * reads that layout back and stores each value through Add, so its key comes from the element's
 * own name. Add, Remove, RemoveItem and GetItem all lowercase keys.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Runtime.Serialization;

namespace CalnoRix.Configuration
{
    public class ConfigurationItemDictionary<T> : Dictionary<string, T>, IXmlSerializable
        where T : ConfigurationElement
    {
        private const string DictionaryNodeName = "Dictionary";
        private const string ItemNodeName = "Item";
        private const string KeyNodeName = "Key";
        private const string ValueNodeName = "Value";

        protected System.Xml.Serialization.XmlSerializer ValueSerializer
        {
            get
            {
                if (m_valueSerializer == null)
                {
                    // Built on first use and reused for every later entry of this dictionary.
                    m_valueSerializer = new XmlSerializer(typeof(T));
                }
                return m_valueSerializer;
            }
        }

        protected object collectionGuard = new object();

        public ConfigurationItemDictionary() : base() { }
        public ConfigurationItemDictionary(IDictionary<string, T> dictionary) : base(dictionary) { }
        public ConfigurationItemDictionary(IEqualityComparer<string> comparer) : base(comparer) { }
        public ConfigurationItemDictionary(int capacity) : base(capacity) { }
        public ConfigurationItemDictionary(IDictionary<string, T> dictionary, IEqualityComparer<string> comparer) : base(dictionary, comparer) { }
        public ConfigurationItemDictionary(int capacity, IEqualityComparer<string> comparer) : base(capacity, comparer) { }

        #region ISerializable Members

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // Serializing from the snapshot means the loop does not iterate the dictionary itself
            // while writing.
            KeyValuePair<string, T>[] array = this.LockedToArray();

            for (int i = 0; i < array.Length; i++)
            {
                KeyValuePair<string, T> item = array[i];

                // Example: an entry keyed "main" is written as <Item
                // Key="main"><Value>…</Value></Item>, with the serializer output for T inside
                // Value.
                writer.WriteStartElement(ItemNodeName);

                // Serialize key
                writer.WriteAttributeString(KeyNodeName, item.Key);

                // Serialize value
                writer.WriteStartElement(ValueNodeName);
                ValueSerializer.Serialize(writer, item.Value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }

        private KeyValuePair<string, T>[] LockedToArray()
        {
            KeyValuePair<string, T>[] array = null;

            lock (collectionGuard)
            {
                array = new KeyValuePair<string, T>[Count];
                int i = 0;

                foreach (KeyValuePair<string, T> entry in this)
                {
                    array[i] = entry;
                    i++;
                }
            }

            return array;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // A self-closing wrapper element holds no entries, so nothing is added.
            bool wasEmpty = reader.IsEmptyElement;
            if (wasEmpty)
                return;


            // Moves from the wrapper's start tag onto its first child, which is either the first
            // Item or the wrapper's end tag.
            if (reader.Read() == false)
            {
                throw new XmlException("Error in Deserialization of Dictionary");
            }

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                string key = reader.GetAttribute(KeyNodeName);

                reader.ReadStartElement(ItemNodeName);
                reader.ReadStartElement(ValueNodeName);

                T value = (T)ValueSerializer.Deserialize(reader);


                //The reader represents the end of an element 
                //-- here we have the end of our Value which is </Value>

                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    //Checking if we are in the end of the elemnt of the Value,
                    //it will be something like </string> or </T>

                    if (reader.LocalName == typeof(T).Name)
                    {
                        reader.ReadEndElement();
                    }
                }
                // These close </Value> and then </Item>, after any end tag named after T has been
                // consumed above.
                reader.ReadEndElement();
                reader.ReadEndElement();

                // Goes through the hiding Add, so the entry is keyed by the lowercased Name of the
                // element just read, or by a new GUID if that name is empty. A later item with the
                // same name replaces an earlier one.
                this.Add(value);

                // Skips whitespace so the loop test sees the next Item or the wrapper's end tag.
                reader.MoveToContent();
            }

            reader.ReadEndElement();
        }

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        #endregion

        private System.Xml.Serialization.XmlSerializer m_valueSerializer;


        /// <summary>
        /// Declared with new, so it runs only when called through this type; a call through a
        /// Dictionary&lt;string, T&gt; reference reaches the base Add with an explicit key.
        /// Assigning by indexer means an item named "Main" replaces one stored as "main" instead of
        /// throwing.
        /// </summary>
        public new void Add(T item)
        {
            //we have a case here (e.g. when in vb we do: configFile.ApplicationProfiles.Add(New ApplicationProfile())), 
            //which result in the name being null/empty

            if (String.IsNullOrEmpty(item.Name))
            {
                item.Name = Guid.NewGuid().ToString();
            }

            this[item.Name.ToLower()] = item;
        }

        public void RemoveItem(string key)
        {
            if (key == null)
                key = String.Empty;

            key = key.ToLower();

            bool result = base.Remove(key);
        }

        /// <summary>
        /// Lowercases the key, turning null into an empty key, and returns default(T), which is
        /// null here, when nothing is stored under it.
        /// </summary>
        public T GetItem(string key)
        {
            if (key == null)
            {
                key = String.Empty;
            }
            else
            {
                key = key.ToLower();
            }

            T result = default(T);

            bool ok = base.TryGetValue(key, out result);

            return result;
        }

        /// <summary>
        /// Uses the same lowercasing as RemoveItem; removing an absent key does nothing.
        /// </summary>
        public new void Remove(string key)
        {
            if (key == null)
            {
                key = String.Empty;
            }
            else
            {
                key = key.ToLower();
            }

            bool result = base.Remove(key);
        }
    }    
}
