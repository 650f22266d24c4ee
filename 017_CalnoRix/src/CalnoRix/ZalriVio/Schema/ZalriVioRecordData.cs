using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ProtoBuf;
using System.Text;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// The data of one record as it travels: its table, its id and the updates of its fields.
    /// Each field has at most one update; setting a field again replaces its value.
    /// </summary>
    [DataContract]
    [ProtoContract(IgnoreListHandling = true)]
    public class ZalriVioRecordData
    {
        public ZalriVioRecordData()
        {
            Properties = new PropertyUpdateCollection();
        }

        public ZalriVioRecordData(string tableName)
            : this()
        {
            TableName = tableName;
        }

        public ZalriVioRecordData(string tableName, string recordId)
            : this(tableName)
        {
            RecordId = recordId;
        }

        [DataMember]
        [ProtoMember(1)]
        public string TableName { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string RecordId { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public PropertyUpdateCollection Properties { get; set; }

        /// <summary>
        /// Sets the field's value. A new field gets the update its value type travels in (the
        /// field's adapter decides when the table knows the field).
        /// </summary>
        public void AddOrUpdateProperty(string propertyName, object value)
        {
            var existing = Properties.GetProperty(propertyName);
            if (existing != null)
            {
                try
                {
                    existing.SetValue(value);
                    return;
                }
                catch (System.Exception ex) when (ex is System.FormatException || ex is System.InvalidCastException || ex is System.OverflowException)
                {
                    // The value no longer fits the update it was first sent in; it is sent anew.
                    Properties.RemovePropertyUpdate(existing);
                }
            }
            Properties.Add(CreateUpdate(propertyName, value));
        }

        private PropertyUpdate CreateUpdate(string propertyName, object value)
        {
            var field = ZalriVioSchemaFactory.Schema.GetField(TableName, propertyName);
            if (field != null)
            {
                return field.Adapter.CreateSpecificUpdate(field, PropertyUpdateFactory.Default, propertyName, value);
            }
            var update = PropertyUpdateFactory.Default.GetPropertyUpdateByType(value == null ? null : value.GetType());
            update.PropertyName = propertyName;
            update.SetValue(value);
            return update;
        }

        public bool HasProperty(string propertyName)
        {
            return Properties.ContainsProperty(propertyName);
        }

        /// <summary>
        /// The field's value; null when the data has no such field.
        /// </summary>
        public object GetProperty(string propertyName)
        {
            return Properties.GetPropertyValue(propertyName);
        }

        /// <summary>
        /// The field's value, or the given default when the data has no such field.
        /// </summary>
        public object GetPropertyValueOrDefault(string propertyName, object defaultValue = null)
        {
            var update = Properties.GetProperty(propertyName);
            return update == null ? defaultValue : update.Value;
        }

        /// <summary>
        /// The values by field name.
        /// </summary>
        public Dictionary<string, object> GetPropertiesIndex()
        {
            var index = new Dictionary<string, object>();
            foreach (var update in Properties.Where(u => u != null && u.PropertyName != null))
            {
                if (!index.ContainsKey(update.PropertyName))
                {
                    index[update.PropertyName] = update.Value;
                }
            }
            return index;
        }

        /// <summary>
        /// A copy with its own updates, so the copy can change without touching this data.
        /// </summary>
        public ZalriVioRecordData Clone()
        {
            var clone = new ZalriVioRecordData(TableName, RecordId);
            foreach (var update in Properties)
            {
                clone.AddOrUpdateProperty(update.PropertyName, update.Value);
            }
            return clone;
        }

        /// <summary>
        /// Turns each value the table knows into the form its adapter sends.
        /// </summary>
        public void PrepareUpdatesForSerializations()
        {
            ForEachKnownField((field, update) => update.Value = field.Adapter.PrepareValueForSerialization(update.Value, field));
        }

        /// <summary>
        /// Turns each received value the table knows back into the form its adapter holds.
        /// </summary>
        public void PrepareUpdatesAfterDeserializations()
        {
            ForEachKnownField((field, update) => update.Value = field.Adapter.PrepareValueAfterDeserialization(update.Value, field));
        }

        private void ForEachKnownField(System.Action<ZalriVioFieldDescriptor, PropertyUpdate> action)
        {
            var table = ZalriVioSchemaFactory.Schema[TableName];
            if (table == null)
            {
                return;
            }
            foreach (var update in Properties)
            {
                var field = table[update.PropertyName];
                if (field != null)
                {
                    action(field, update);
                }
            }
        }

        /// <summary>
        /// One line for logs: table, id and the values.
        /// </summary>
        public string SerialiseToString()
        {
            var text = new StringBuilder();
            text.Append(TableName).Append('[').Append(RecordId).Append("]{");
            text.Append(string.Join(", ", Properties.Select(u => u.ToString())));
            text.Append('}');
            return text.ToString();
        }

        public override string ToString()
        {
            return SerialiseToString();
        }
    }
}
