using System;
using System.Collections.Generic;
using paCommon.Records;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// Represent the result of a record update. It contains a list of updated properties and more information about it.
    /// </summary>
    public class RecordUpdateResult
    {
        /// <summary>
        /// Keys are updated property names and values are their old values. The value is null when
        /// no old value was given, so null cannot tell "not given" from "was null".
        /// </summary>
        private Dictionary<string, object> properties = new Dictionary<string, object>();
        private CacheChanges m_affectedRecordChanges;
        private RecordSeverityChangedEventArgs m_StressLevelChanges;

        /// <summary>
        /// Creates a new instance of the <see cref="RecordUpdateResult"/> class.
        /// </summary>
        public RecordUpdateResult(paRecord record)
        {
           
        }

        /// <summary>
        /// Gets <see cref="CacheChanges"/> with affected records changes due to the changes of the <see cref="paRecord"/>.
        /// </summary>
        public CacheChanges AffectedRecordChanges
        {
            get
            {
                // Created on first read, so this getter never returns null.
                if (m_affectedRecordChanges == null)
                    m_affectedRecordChanges = new CacheChanges();

                return m_affectedRecordChanges;
            }
        }

        /// <summary>
        /// Return true if the record has additional changes.
        /// </summary>
        public bool HasAddionalChanges
        {
            // Reads the field rather than the property, so asking does not create an empty
            // CacheChanges.
            get { return m_affectedRecordChanges != null && m_affectedRecordChanges.Count > 0; }
        }

        /// <summary>
        /// Gets the list of names of the properties that have been updated during last update operation..
        /// </summary>
        public ICollection<string> AffectedProperties
        {
            // This is a live view of the keys. Later additions show up in it, and adding while
            // enumerating it throws.
            get { return properties.Keys; }
        }

        /// <summary>
        /// Gets the number of  updated properties during the last record update operation.
        /// </summary>
        public int Count
        {
            get { return properties.Count; }
        }

        /// <summary>
        /// Gets <see cref="RecordSeverityChangedEventArgs"/> which has been cause as a result of the threshold changes of the record.
        /// </summary>
        public RecordSeverityChangedEventArgs StressLevelChanges
        {
            get { return m_StressLevelChanges; }
            internal set { m_StressLevelChanges = value; }
        }

        /// <summary>
        /// Returns an array representatin of the updated properties names.
        /// </summary>
        /// <returns>An array with updated properties.</returns>
        public string[] ToArray()
        {
            // This is a snapshot that later additions do not change. It is empty when nothing was
            // updated.
            var array = new string[properties.Count];
            properties.Keys.CopyTo(array, 0);
            return array;
        }

        /// <summary>
        /// Add property as an updated one.
        /// </summary>
        /// <param name="propertyName">Name of a record property.</param>
        public void AddUpdatedProperty(string propertyName)
        {
            // A repeated name overwrites any earlier old value with null. A null name throws.
            properties[propertyName] = null;
        }

        /// <summary>
        /// Add property as an updated one, and specify its previous value.
        /// </summary>
        /// <param name="propertyName">Name of a record property.</param>
        /// <param name="oldValue">Previous value of the record property.</param>
        public void AddUpdatedProperty(string propertyName, object oldValue)
        {
            // A repeated name replaces the earlier old value, so the last call wins.
            properties[propertyName] = oldValue;
        }

        /// <summary>
        /// Checks whether the specified property has been updated.
        /// </summary>
        /// <param name="propertyName">Name of a record property.</param>
        /// <returns>Returns true if the property has been updated, otherwise false.</returns>
        public bool HasPropertyUpdate(string propertyName)
        {
            return properties.ContainsKey(propertyName);
        }

        /// <summary>
        /// Try to get a previous value of the specifies property.
        /// </summary>
        /// <param name="propertyName">Name of a record property.</param>
        /// <param name="oldValue">Previous value.</param>
        /// <returns>True when value has been found.</returns>
        public bool TryGetOldValue(string propertyName, out object oldValue)
        {
            // Returns true even when the stored old value is null.
            return properties.TryGetValue(propertyName, out oldValue);
        }
        /// <summary>
        /// Returns the live dictionary rather than a copy.
        /// </summary>
        internal Dictionary<string, object> GetOldValues() => properties;
    }
}
