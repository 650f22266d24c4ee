using CalnoRix.Configuration.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace CalnoRix.Configuration
{
    /// <summary>
    /// Configuration element is a part of configuration tree
    /// Each element might be an item with speciafied value or a container object
    /// which also might have value(data) but anyway contains child elements(e.g. graoups)
    /// Element might be an actual section in xml file or it might be an attribute of that element
    ///  
    ///</summary>
    [DataContract]
    public class ConfigurationElement:IProtectedDataHolder
    {

        private string _name;
        private string _path;
        private string _typeName;
        private bool _isAttribute;
        private bool _isContainter;
        private bool _isPsuadoKey;
        private long _version;
        private bool _isDeleted;
        private string _dataString;

        /// <summary>
        /// This count is not a DataMember and is ignored by XmlSerializer, so it is never persisted
        /// and starts at zero after a load.
        /// </summary>
        private int _totalElementsCount = 0;
        [XmlIgnore]
        public int TotalElementsCount { get => _totalElementsCount; set => _totalElementsCount = value; }

        //transient
        private object _data;

        private string[] _restrictions;
        private string _comparableValue;

        private ConfigurationElementCollection<ConfigurationElement> _children;

        /// <summary>
        /// The data-contract serializer does not run constructors, so after deserialization
        /// Children may still be null; every method therefore checks Children before using it.
        /// </summary>
        public ConfigurationElement()
        {
            _children = new ConfigurationElementCollection<ConfigurationElement>();
        }
        public ConfigurationElement(long version):this()
        {
            _version = version;
        }


        #region properties
        /// <summary>
        /// the element key, must be unique within path scope
        /// </summary>
        [DataMember]
        public string Name { get => _name; set => _name = value; }

        /// <summary>
        /// path withtin a tree structure
        /// </summary>
        [DataMember]
        public string Path { get => _path; set => _path = value; }

        /// <summary>
        /// element data type
        /// </summary>
        [DataMember]
        public string TypeName { get => _typeName; set => _typeName = value; }

        /// <summary>
        /// The element is an attribute , does not have  child elements
        /// </summary>
        [DataMember]
        public bool IsAttribute { get => _isAttribute; set => _isAttribute = value; }

        /// <summary>
        /// The element is a container element (contains children and might also have a data member)
        /// 
        /// </summary>
        [DataMember]
        public bool IsContainter { get => _isContainter; set => _isContainter = value; }
        [DataMember]
        public bool IsPsuadoKey { get => _isPsuadoKey; set => _isPsuadoKey = value; }

        /// <summary>
        /// version key
        /// </summary>
        [DataMember]
        public long Version { get => _version; set => _version = value; }
        /// <summary>
        /// The element is marked as deleted
        /// </summary>
        [XmlIgnore]
        public bool IsDeleted { get => _isDeleted; set => _isDeleted = value; }

        /// <summary>
        /// Actual value as a string
        /// </summary>
        [DataMember]
        public string DataString { get => _dataString; set => _dataString = value; }


        /// <summary>
        /// Data is never serialized; only DataString carries the value, so Data has to be rebuilt
        /// through ParseProtectedData after loading.
        /// </summary>
        [XmlIgnore]
        public object Data { get => _data; set => _data = value; }
        [DataMember]
        public string[] Restrictions { get => _restrictions; set => _restrictions = value; }
        [DataMember]
        public string ComparableValue { get => _comparableValue; set => _comparableValue = value; }
        /// <summary>
        /// Child elements collection
        /// </summary>
        [DataMember]
        public ConfigurationElementCollection<ConfigurationElement> Children { get => _children; set => _children = value; }
        #endregion
        /// <summary>
        /// Name, Path, Children and IsDeleted are kept, and the other values are taken over. Data
        /// and the Restrictions array are shared with the other element, not copied.
        /// </summary>
        public void SyncFromStorage(ConfigurationElement other)
        {
            this.Data = other.Data;
            this.DataString = other.DataString;
            this.Version = other.Version;
            this.TypeName = other.TypeName;
            this.IsAttribute= other.IsAttribute;
            this.IsContainter = other.IsContainter;
            this.IsPsuadoKey = other.IsPsuadoKey;

            this.Restrictions = other.Restrictions;
            this.ComparableValue = other.ComparableValue;
        }

        internal void TryToSetTypeNameFromType(object dataObject, Type type)
        {
            // The runtime type wins over the declared type. For example, a value declared as
            // object that holds 5 gives "System.Int32". When dataObject is null, type must not be
            // null.
            this.TypeName = dataObject == null ? type.FullName : dataObject.GetType().FullName;
        }

        // The serializers name the type setter in these two forms.
        internal void SetSerializationType(object dataObject, Type type) => TryToSetTypeNameFromType(dataObject, type);

        internal void SetInstance(object dataObject, Type type) => TryToSetTypeNameFromType(dataObject, type);

        internal void RemoveChild(ConfigurationElement child) => Children?.Remove(child.Name);

        /// <summary>
        /// An element read back from a cache never ran its constructor: it and everything below it
        /// get an empty child collection where they have none.
        /// </summary>
        public void Reinitialize()
        {
            if (_children == null)
            {
                _children = new ConfigurationElementCollection<ConfigurationElement>();
            }
            foreach (ConfigurationElement child in _children.Values)
            {
                child.Reinitialize();
            }
        }
        

        /// <summary>
        /// This is helper method which is used to clone current item
        /// expensive funciton, make sure that its does not use when not needed
        /// </summary>
        /// <returns></returns>
        public ConfigurationElement CloneWithoutChildren()
        {
            // Data is the same object reference in both elements. Only the Restrictions array is
            // new, and its strings are shared.
            return new ConfigurationElement()
            {
                Children = new ConfigurationElementCollection<ConfigurationElement>(),
                Name = this.Name,
                Path = this.Path,
                TypeName = this.TypeName,
                IsAttribute = this.IsAttribute,
                IsContainter = this.IsContainter,
                IsPsuadoKey = this.IsPsuadoKey,

                Data = this.Data,
                Version = this.Version,
                DataString = this.DataString,

                ComparableValue = this.ComparableValue,
                Restrictions = this.CloneRestrictions()
            };
        }

        /// <summary>
        /// cloning
        /// </summary>
        /// <returns></returns>
        public ConfigurationElement Clone()
        {
            ConfigurationElement ret = this.CloneWithoutChildren();

            //clone children as well
            if (this.Children != null)
            {
                // If Children is null, the clone keeps the empty collection created by
                // CloneWithoutChildren.
                ret.Children = new ConfigurationElementCollection<ConfigurationElement>();
                foreach (var item in Children.Values)
                {
                    ret.Children.Add(item.Clone());
                }
            }

            return ret;
        }

        private string[] CloneRestrictions()
        {
            if (this.Restrictions == null)
            {
                return null;
            }
            string[] _restrictions = new string[this.Restrictions.Length];
            for (int i = 0; i < Restrictions.Length; i++)
            {
                _restrictions[i] = this.Restrictions[i];
            }
            return _restrictions;
        }

        /// <summary>
        /// remove a child element by its name
        /// </summary>
        /// <param name="other"></param>
        internal void RemovedDeltedChild(ConfigurationElement other)
        {
            if (this.Children != null)
            {
                // Children are keyed by Name, so any child with the same name is removed, even if
                // it is a different instance.
                this._children.Remove(other.Name);
            }
        }

        /// <summary>
        /// it will convert a complex object into a format suitable for serialization
        /// </summary>
        public void PrepareForSubmission(IDataRenderProvider renderer)
        {
            this.DataString = renderer.PrepareForSubmission(this.Data);
            // ComparableValue is only recomputed when there is at least one restriction. Otherwise
            // its previous value stays as it is.
            if (this.Restrictions != null)
            {
                if (this.Restrictions.Length > 0)
                {
                    // The value is lowercased before hashing, so "ABC" and "abc" give the same
                    // comparable value. Null Data passes null to the renderer.
                    string comparableOriginal = this.Data != null ? Convert.ToString(Data).ToLowerInvariant().GetHashCode().ToString() : null;
                    this.ComparableValue = renderer.PrepareForSubmission(comparableOriginal, true);
                }
            }
            //submit children
            if (this.Children != null)
            {
                this.Children.PrepareForSubmission(renderer);
            }
        }

        /// <summary>
        /// It will parse each object
        /// </summary>
        /// <param name="renderer"></param>
        public void ParseProtectedData(IDataRenderProvider renderer)
        {

            // This call sits outside the try, so a failure here is not wrapped with the element
            // path.
            this.Data = renderer.ParseProtectedData(this.DataString);
            try
            {

                this.ComparableValue = renderer.ParseProtectedData(this.ComparableValue, true) as string;

                //parse children if Any
                if (this.Children != null)
                {
                    Children.ParseProtectedData(renderer);
                }
            }
            catch (Exception ex)
            {
                throw new Exceptions.ConfigurationDataProtectionException("Failed to parst element " + this.Path, ex);
            }
        }

        /// <summary>
        /// compares two elements data
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        internal bool IsEqual(ConfigurationElement other, IDataRenderProvider renderer)
        {
            if (other == null)
            {
                return false;
            }
            if (IsAttribute != other.IsAttribute)
            {
                return false;//entire object type changed
            }
            // Non-attribute elements are compared by resolved type only, so a container whose data
            // changed still counts as equal.
            if (!IsAttribute)
            {
                return (ConfigManager.GetTypeFromName(TypeName) == ConfigManager.GetTypeFromName(other.TypeName));
            }

            //comppare actual values
            if (ConfigManager.GetTypeFromName(TypeName) != ConfigManager.GetTypeFromName(other.TypeName))
            {
                return false;
            }
            if (this.Data != null)
            {
                // This uses the runtime Equals of Data. For reference types without an override,
                // two distinct but identical objects are not equal.
                return Data.Equals(other.Data);
            }
            return other.Data == null;
        }

        /// <summary>
        /// Attributes and deleted elements are counted too. A node with two leaf children gives 3.
        /// </summary>
        public int CountSubTreeSize()
        {
            int result = 1;
            if (this.Children != null)
            {
                foreach (ConfigurationElement child in this.Children.Values)
                {
                    result += child.CountSubTreeSize();
                }
            }
            return result;
        }


        /// <summary>
        /// count various stats for tree elements
        /// </summary>
        /// <returns></returns>
        internal ElementTreeStats GetTreeStats()
        {
            // TotalObjects counts every node, TotalElements skips attributes, and LiveObjectCount
            // skips deleted nodes. A container with one deleted attribute child gives 2, 1 and 1.
            ElementTreeStats result = new ElementTreeStats();
            result.TotalObjects++;

            if (!this.IsAttribute)
            {
                result.TotalElements++;
            }
            if (!this.IsDeleted)
            {
                result.LiveObjectCount++;
            }
            if (this.Children != null)
            {
                foreach (ConfigurationElement child in this.Children.Values)
                {
                    var childStats = child.GetTreeStats();
                    result.TotalElements += childStats.TotalElements;
                    result.TotalObjects += childStats.TotalObjects;
                    result.LiveObjectCount += childStats.LiveObjectCount;
                }
            }
            return result;
        }

        /// <summary>
        /// a way to create a string from a tree thatfor sure case-sensitive
        /// </summary>
        /// <returns></returns>
        internal string GetShaPathString()
        {
            // For example, Name "a", TypeName "System.Int32", DataString "5", not deleted gives
            // "a;System.Int32;5;False". Casing is kept, so a change in case changes the hash.
            return String.Format("{0};{1};{2};{3}", this.Name, this.TypeName, this.DataString, this.IsDeleted);
        }

        internal string GetShaString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(this.GetShaPathString());
            if (this.Children != null)
            {
                // Children are taken in sorted order, so the string does not depend on insertion
                // order. Each child subtree is prefixed with '|'.
                foreach (var item in this.Children.GetSortedElements())
                {
                    sb.Append('|');
                    sb.Append(item.GetShaString());
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Fills the data string from the current data, for this element and all its children
        /// </summary>
        internal void FillDataFromDataString()
        {
            try
            {
                // The direction is Data to DataString, so Data must already be set. A null Data
                // gives an empty string.
                this.DataString = Convert.ToString(this.Data);
                if (this.Children != null)
                {
                    foreach (var item in this.Children.Values)
                    {
                        item.FillDataFromDataString();
                    }
                }
            }
            catch
            {
            }
        }
    }
}
