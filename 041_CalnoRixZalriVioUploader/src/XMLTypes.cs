/*
 * Defines data-contract classes that describe input tables and their columns, which tables belong
 * to each entity, and how column values are translated through key/value pairs, plus a holder for
 * a special tag string. InputTableMappingForEntity names tables by string, InputTableInfo carries
 * their columns, and TableValuMappingInfo nests ColumnMappingInfo and ValueMappingInfo into a
 * table, column and value chain. SpeicialTags copies its instance tag into a static property only
 * when ApplySemiNATag is called. XMLResources hands out XML text read from XMLFiles.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;

namespace CalnoRix.ZalriVio.Uploader
{
    [DataContract]
    public class InputTableInfo
    {
        /// <summary>
        /// Leaves Columns null. Only the tableName constructor creates an empty collection, so code
        /// that builds instances this way must assign Columns before adding to it.
        /// </summary>
        public InputTableInfo()
        {


        }

        public InputTableInfo(string tableName)
        {
            this.TableName = tableName;
            this.Columns = new Collection<InputTableColumnInfo>();


        }

        [DataMember]
        public string Entity
        {
            get;
            set;
        }

        [DataMember]
        public string TableName
        {
            get;
            set;
        }

        [DataMember]
        public Collection<InputTableColumnInfo> Columns
        {
            get;
            set;
        }


        [DataMember]
        public bool IsCounter
        {
            get;
            set;
        }

        [DataMember]
        public bool IsEventsTable
        {
            get;
            set;
        }

        [DataMember]
        public string Alias
        {
            get;
            set;
        }

        [DataMember]
        public string Version
        {
            get;
            set;
        }

        [DataMember]
        public string Filter
        {
            get;
            set;

        }


    }

    [DataContract]
    public class InputTableColumnInfo
    {
        public InputTableColumnInfo()
        {


        }

        [DataMember]
        public string ColumnName
        {
            get;
            set;
        }

        [DataMember]
        public int Order
        {
            get;
            set;
        }

        [DataMember]
        public string TypeString
        {
            get;
            set;
        }

        /// <summary>
        /// Not a data member, so it is never serialized and is resolved again from TypeString on
        /// every read. Type.GetType returns null when the name cannot be resolved. For example,
        /// "System.Int32" gives typeof(int), but a name that is not assembly-qualified and belongs
        /// to another assembly gives null.
        /// </summary>
        public Type Type
        {
            get
            {
                return Type.GetType(this.TypeString);
            }
        }

        [DataMember]
        public int ColumnType
        {
            get;
            set;
        }
    }

    [DataContract]
    public class InputTableMappingForEntity
    {


        /// <summary>
        /// Tables is not initialized here, so it stays null until it is assigned or filled from
        /// data.
        /// </summary>
        public InputTableMappingForEntity()
        {

        }

        [DataMember]
        public string Entity
        {
            get;
            set;
        }
        [DataMember]
        public string IdentityKey
        {
            get;
            set;
        }

        [DataMember]
        public string OrganizationKey
        {
            get;
            set;
        }

        [DataMember]
        public string ChannelKey
        {
            get;
            set;
        }

        [DataMember]
        public string EventsCommandFields
        {
            get;
            set;
        }

        [DataMember]
        public Collection<string> Tables
        {
            get;
            set;
        }
    }


    [DataContract]
    public class TableValuMappingInfo
    {
        /// <summary>
        /// ColumnsMap starts empty so mappings can be added at once. Name stays null until set.
        /// </summary>
        public TableValuMappingInfo()
        {
            this.ColumnsMap = new Collection<ColumnMappingInfo>();
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public Collection<ColumnMappingInfo> ColumnsMap
        {
            get;
            set;
        }
    }

    [DataContract]
    public class ColumnMappingInfo
    {

        /// <summary>
        /// ValuesMap starts empty, while Name and DefaultVal stay null until set.
        /// </summary>
        public ColumnMappingInfo()
        {
            ValuesMap = new Collection<ValueMappingInfo>();
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public string DefaultVal
        {
            get;
            set;
        }

        [DataMember]
        public Collection<ValueMappingInfo> ValuesMap
        {
            get;
            set;
        }
    }

    [DataContract]
    public class ValueMappingInfo
    {
        public ValueMappingInfo()
        {

        }

        public ValueMappingInfo(string key, string value)
        {
            this.Key = key;
            this.Value = value;
        }

        [DataMember]
        public string Key
        {
            get;
            set;
        }

        [DataMember]
        public string Value
        {
            get;
            set;
        }
    }

    [DataContract]
    public class SpeicialTags
    {
        /// <summary>
        /// Process-wide and not a data member. It remains null until some instance calls
        /// ApplySemiNATag, and the most recent call wins.
        /// </summary>
        public static string SEMI_NA_TAG
        {
            get;
            private set;
        }

        public const string SEMI_NA_TAG_DEFAULT = "SNA";

        #region public props
        [DataMember]
        public string SemiNATag
        {
            get;
            set;
        }
        #endregion
        public SpeicialTags()
        {

        }

        public SpeicialTags(string semiNATag)
        {
            this.SemiNATag = semiNATag; 
        }

        #region public static properties

        /// <summary>
        /// Builds a new instance with the "SNA" tag on each read. Reading it does not touch
        /// SEMI_NA_TAG until ApplySemiNATag is called on the result.
        /// </summary>
        public static SpeicialTags Default
        {
            get
            {
                return new SpeicialTags(SEMI_NA_TAG_DEFAULT);
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Publishes this instance's SemiNATag into the static SEMI_NA_TAG, overwriting any earlier
        /// value, including with null if SemiNATag was never set.
        /// </summary>
        public void ApplySemiNATag()
        {
            SpeicialTags.SEMI_NA_TAG = this.SemiNATag;

        }
        #endregion

    }

    public static class XMLResources
    {
        /// <summary>
        /// Returns the text held in XMLFiles.Entities_mapping as it is, without parsing or checking
        /// it.
        /// </summary>
        public static string GetEntitiesXml()
        {
            return XMLFiles.Entities_mapping;
        }

        /// <summary>
        /// Returns XMLFiles.InputTables in the same unparsed way.
        /// </summary>
        public static string GetInputTablesXml()
        {
            return XMLFiles.InputTables;
        }
    }
}
