using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// A record of a schema table: one property per field of its table. Data received for it
    /// updates the properties through their fields' adapters; names the table does not have are
    /// ignored.
    /// </summary>
    public abstract class ZalriVioBaseRecord
    {
        /// <summary>
        /// The log of record updates.
        /// </summary>
        public static readonly ILog InformationEvents = LogManager.GetLogger("CalnoRix.ZalriVio.Schema.InformationEvents");

        private string tableName;

        protected ZalriVioBaseRecord()
        {
        }

        protected ZalriVioBaseRecord(string tableName, string recordId)
        {
            this.tableName = tableName;
            ObjectGuid = recordId;
            Properties = CreateProperties();
            if (Properties != null)
            {
                Properties.CreateDefualtValues(new CacheCreationContext());
            }
        }

        /// <summary>
        /// The table the record belongs to.
        /// </summary>
        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        /// <summary>
        /// The same name as TableName.
        /// </summary>
        public string EntityName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        public string ObjectGuid { get; set; }

        public RecordPropertyCollection Properties { get; set; }

        /// <summary>
        /// The properties of the record's table, from the program's schema factory.
        /// </summary>
        protected virtual RecordPropertyCollection CreateProperties()
        {
            var factory = ZalriVioSchemaFactory.Factory;
            return factory == null ? null : factory.TryCreatePropertyCollection(TableName);
        }

        /// <summary>
        /// Applies the data's values to the matching properties; returns the names that changed.
        /// </summary>
        public List<string> UpdateData(ZalriVioRecordData data)
        {
            var changed = new List<string>();
            if (Properties == null || data == null)
            {
                return changed;
            }
            foreach (var update in data.Properties)
            {
                var property = Properties[update.PropertyName];
                if (property != null && property.RecieveInformationUpdate(update.Value, null).HasUpdate)
                {
                    changed.Add(update.PropertyName);
                }
            }
            return changed;
        }

        /// <summary>
        /// Data of this record (its table and id) with no fields yet, to be filled with updates.
        /// </summary>
        public ZalriVioRecordData CreateRecordData()
        {
            return new ZalriVioRecordData(TableName, ObjectGuid);
        }

        /// <summary>
        /// The record's stored values as data to send.
        /// </summary>
        public ZalriVioRecordData GetRecordData()
        {
            return GetRecordData(null);
        }

        /// <summary>
        /// The values of the named fields (all stored fields when null) as data to send.
        /// </summary>
        public ZalriVioRecordData GetRecordData(IEnumerable<string> fields)
        {
            var data = CreateRecordData();
            if (Properties == null)
            {
                return data;
            }
            var wanted = fields == null ? null : new HashSet<string>(fields);
            foreach (var property in Properties.Values.Where(p => p.IsValueProperty() && p.Value != null))
            {
                if (wanted != null && !wanted.Contains(property.PropertyName))
                {
                    continue;
                }
                var field = property.MetaData;
                data.Properties.Add(field.Adapter.CreateSpecificUpdate(field, PropertyUpdateFactory.Default, field.Name, property.Value));
            }
            return data;
        }

        /// <summary>
        /// The values of the named fields only (none for an empty list); onUpdate sees each update
        /// with the value it was made from.
        /// </summary>
        public ZalriVioRecordData SelectSpecificFields(IEnumerable<string> fields, Action<PropertyUpdate, object> onUpdate = null)
        {
            var data = GetRecordData(fields ?? Enumerable.Empty<string>());
            if (onUpdate != null)
            {
                foreach (var update in data.Properties)
                {
                    onUpdate(update, Properties[update.PropertyName].Value);
                }
            }
            return data;
        }

        /// <summary>
        /// One field's value sent under another name (a count is sent as "value"); null when the
        /// record has no value for it.
        /// </summary>
        public ZalriVioRecordData SelectSpecificField(string fieldName, string asName, string tableName = null)
        {
            var property = Properties == null ? null : Properties[fieldName];
            if (property == null || property.Value == null)
            {
                return null;
            }
            var data = new ZalriVioRecordData(tableName, ObjectGuid);
            var field = property.MetaData;
            data.Properties.Add(field.Adapter.CreateSpecificUpdate(field, PropertyUpdateFactory.Default, asName, property.Value));
            return data;
        }
    }
}
