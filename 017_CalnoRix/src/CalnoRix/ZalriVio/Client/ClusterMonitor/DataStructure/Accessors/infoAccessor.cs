/*
 * Exposes one Info table row as typed string properties. Each getter looks up its key in the base
 * class's record properties and converts the value with GetStringValue. Each setter adds or
 * overwrites that key through the base class's data member. Both sides depend on the key constants
 * declared below.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors
{
    /// <summary>
    /// This class represent column or field in Info table
    /// </summary>
    public class InfoAccessor : BaseAccessor
    {
        public const string Fields = "Fields";
        public const string Tables = "Tables";
        public const string Schemas = "Schemas";

        /// <summary>
        /// These are the property keys the getters and setters use. Changing one changes which
        /// stored property is read and written.
        /// </summary>
        public const string InfoFieldName = "FieldName";
        public const string InfoFieldType = "FieldType";
        public const string InfoFieldHeader = "FieldHeader";
        public const string InfoFieldDesc = "FieldDescription";
        public const string InfoFieldSchemaRole = "FieldSchemaRole";
        public const string InfoFieldCounter = "FieldCounter";
        public const string Table_Name = "TableName";
        public const string Schema_Name = "SchemaName";
        public const string Is_Hidden = "IsHidden";

        /// <summary>
        /// Wraps a record node that has already been loaded.
        /// </summary>
        public InfoAccessor(paRecord node)
            : base(node)
        {}

        /// <summary>
        /// This constructor takes the id first, but the base constructor receives the table first.
        /// </summary>
        public InfoAccessor(string id, string table, IRecordsDB recordsDb)
            : base(table, id, recordsDb)
        {}

        public string Name
        {
            // The read goes through record, and the matching write in the setter goes through
            // data.
            get { return record.Properties[InfoAccessor.InfoFieldName].GetStringValue(); }
            // AddOrUpdateProperty creates the key when it is absent, so this setter also works on
            // a row that has no FieldName yet.
            set { data.AddOrUpdateProperty(InfoAccessor.InfoFieldName, value); }
        }

        public string Type
        {
            get { return record.Properties[InfoAccessor.InfoFieldType].GetStringValue(); }
            set { data.AddOrUpdateProperty(InfoAccessor.InfoFieldType, value); }
        }

        public string Desc
        {
            get { return record.Properties[InfoAccessor.InfoFieldDesc].GetStringValue(); }
            set { data.AddOrUpdateProperty(InfoAccessor.InfoFieldDesc, value); }
        }

        public string Header
        {
            get { return record.Properties[InfoAccessor.InfoFieldHeader].GetStringValue(); }
            set { data.AddOrUpdateProperty(InfoAccessor.InfoFieldHeader, value); }
        }

        public string SchemaRole
        {
            get { return record.Properties[InfoAccessor.InfoFieldSchemaRole].GetStringValue(); }
            set { data.AddOrUpdateProperty(InfoAccessor.InfoFieldSchemaRole, value); }
        }

        public string Counter
        {
            get { return record.Properties[InfoAccessor.InfoFieldCounter].GetStringValue(); }
            set { data.AddOrUpdateProperty(InfoAccessor.InfoFieldCounter, value); }
        }

        public string TableName
        {
            // Reads the same way as the properties above, using the unprefixed constant names.
            get { return record.Properties[Table_Name].GetStringValue(); }
            set { data.AddOrUpdateProperty(Table_Name, value); }
        }

        public string SchemaName
        {
            get { return record.Properties[Schema_Name].GetStringValue(); }
            set { data.AddOrUpdateProperty(Schema_Name, value); }
        }

        public string IsHidden
        {
            // Returns the stored text as it is, with no conversion to bool.
            get { return record.Properties[Is_Hidden].GetStringValue(); }
            set { data.AddOrUpdateProperty(Is_Hidden, value); }
        }
    }
}
