/*
 * Identifies one drill-down target cell by table name, column or preset, and display name, as an
 * immutable value compared by content. Equals and GetHashCode use the same three strings, and
 * Clone builds a new instance from them.
 */
using System;

namespace ZalriVio.ConfigurationModels.Models.DrillDownConfiguration
{
    /// <summary>
    /// Data transfer object for drilldown cell of column or preset.
    /// </summary>
    public class DrillDownCellModel : IEquatable<DrillDownCellModel>
    {
        private readonly string _tableName;
        private readonly string _columnOrPreset;
        private readonly string _tableNameDisplay;

        public DrillDownCellModel(string tableName, string columnOrPreset, string tableNameDisplay)
        {
            _tableName = tableName;
            _columnOrPreset = columnOrPreset;
            _tableNameDisplay = tableNameDisplay;
        }

        public string TableName => _tableName;
        public string ColumnOrPreset => _columnOrPreset;
        public string TableNameDisplay => _tableNameDisplay;


        /// <summary>
        /// Null is unequal and the same reference is equal. Otherwise the three strings must match
        /// by ordinal, case-sensitive comparison, and two nulls in the same slot count as equal.
        /// </summary>
        public bool Equals(DrillDownCellModel other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if (TableName == other.TableName &&
                ColumnOrPreset == other.ColumnOrPreset &&
                TableNameDisplay == other.TableNameDisplay)
                return true;

            return false;
        }

        public override int GetHashCode()
        {
            int hash = 584024275;
            // Null strings contribute 0 rather than being dereferenced, which matches Equals
            // treating two nulls as equal.
            hash = hash * -1521134295 + (TableName == null ? 0 : TableName.GetHashCode());
            hash = hash * -1521134295 + (ColumnOrPreset == null ? 0 : ColumnOrPreset.GetHashCode());
            hash = hash * -1521134295 + (TableNameDisplay == null ? 0 : TableNameDisplay.GetHashCode());
            return hash;
        }

        public override bool Equals(object obj)
        {
            // The as-cast turns any other type into null, which the typed overload rejects.
            return Equals(obj as DrillDownCellModel);
        }

        /// <summary>
        /// Allows comparison of two objects without referencing errors
        /// </summary>  
        public DrillDownCellModel Clone()
        {
            var cell = new DrillDownCellModel(TableName, ColumnOrPreset, TableNameDisplay);
            return cell;
        }
    }
}
