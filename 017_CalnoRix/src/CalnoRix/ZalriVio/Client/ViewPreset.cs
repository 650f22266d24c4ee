/*
 * Configuration model for saved table-view presets. A collection keyed by table name holds presets
 * keyed by preset name, and the restriction attributes enforce uniqueness within the parent. Each
 * preset stores its column list as one semicolon-joined string, written by SetColumns and read
 * back by GetColumns, and reports its audit identity through IConfigurationAuditElement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Auditing;

namespace CalnoRix.ZalriVio.Client
{
    [UniqueRestriction("PresetTableName", RestrictionScope.Parent, 
        ErrorDescription = "There is already a preset collection for the same table")]
    public class TablePresetsConfiguration : IKeyedItem
    {
        [RestrictionMember("PresetTableName")]
        [ConfigAttribute(NotNull = true, IsCollectionKey = true, AuditOnUpdate = true)]
        public string TableName { get; set; }

        [ConfigElement(Category = "TableViewCollection", IsCollection = true)]
        public KeyedConfigurationCollection<ViewPresetConfiguration> Presets { get; set; }

        #region IKeyedItem Members

        string IKeyedItem.GetKey()
        {
            return TableName;
        }

        #endregion

        /// <summary>
        /// Presets is left null; only the key is set.
        /// </summary>
        public static TablePresetsConfiguration CreateDefault(string tableName)
        {
            return new TablePresetsConfiguration
            {
                TableName = tableName
            };
        }
    }

    [UniqueRestriction("PresetName", RestrictionScope.Parent, 
        ErrorDescription = "There is already an existing preset with the same name")]
    public class ViewPresetConfiguration : IKeyedItem, IConfigurationAuditElement
    {
        [ConfigAttribute(IsCollectionKey = true, NotNull = true)]
        [RestrictionMember("PresetName")]
        public string PresetName { get; set; }

        [ConfigAttribute(NotNull = true, IsShouldAudit = false, Category = "TableViewContent")]
        public string ComputerColumns { get; set; }

        [ConfigAttribute]
        public bool IsCustomPreset { get; set; }


        #region IConfigurationAuditElement Members

        public string ObjectGuid { get { return ""; } }

        public string Type { get { return "Preset Settings"; } }

        public string ObjectPath { get { return ""; } }

        /// <summary>
        /// sName is the only audit member taken from the preset; the others are constants.
        /// </summary>
        public string sName { get { return this.PresetName; } }

        public string ObjectType { get { return "Settings"; } }

        #endregion

        public void SetColumns(List<string> columns)
        {
            // Null clears the columns, and GetColumns turns the cleared value back into an empty
            // list.
            if (columns == null)
            {
                ComputerColumns = string.Empty;
                return;
            }

            var arr = columns.ToArray();

            // For example, ["Name", "IP"] becomes "Name;IP". Column names must not contain ';',
            // because GetColumns splits on it.
            ComputerColumns = string.Join(";", arr);
        }

        public List<string> GetColumns()
        {
            if (string.IsNullOrEmpty(ComputerColumns))
                return new List<string>();

            // RemoveEmptyEntries drops empty segments, so "Name;;IP;" reads back as two entries,
            // and an empty name passed to SetColumns does not come back.
            string[] arrColumns = ComputerColumns.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            var list = new List<string>();
            list.AddRange(arrColumns);

            return list;
        }

        #region IKeyedItem Members

        string IKeyedItem.GetKey()
        {
            return this.PresetName;
        }

        #endregion
    }
}
