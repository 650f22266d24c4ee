/*
 * Extends a drill-down cell with the sorting, filter, priority, expand-type and expert-action
 * settings of a drill-down rule target, kept immutable in readonly fields. Newtonsoft.Json builds
 * instances through the attributed constructor. The short constructor creates a cell that carries
 * only the table, column, display name and expand type. ExpandType and IsActionRule are computed
 * from ExpandTypeInt and SbaId on each read. Equals first delegates to the base comparison of the
 * three inherited strings, then compares the rule settings, and GetHashCode folds the base hash
 * into its own.
 */
using System;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.DrillDownConfiguration;
using Newtonsoft.Json;

namespace ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules
{
    public class DrillDownToCellModel : DrillDownCellModel, IEquatable<DrillDownToCellModel>
    {
        private readonly SortedType _sortedType;
        private readonly string _sortByColumn;
        private readonly string _sortByColumnHeader;
        private readonly string _filter;
        private readonly int _cellPriority;
        private readonly bool _cellEnabled;
        private readonly int _expandTypeInt;
        private readonly bool _cellIsIgnoreVirtualExpert;
        private readonly string _sbaId;
        private readonly bool _isTagBased;
        private readonly string _expertAction;
        private readonly string _expertActionImageBase64;
        private readonly bool _isExpertActionInstalled;
        private readonly bool _isExpertActionAuthorized;

        /// <summary>
        /// Newtonsoft.Json calls this constructor when deserializing and matches JSON properties to
        /// parameter names, so renaming a parameter changes which JSON property feeds it.
        /// cellEnabled is optional and defaults to true for callers that omit it.
        /// </summary>
        [JsonConstructor]
        public DrillDownToCellModel(string tableName, string columnOrPreset, string tableNameDisplay, SortedType sortedType, string sortByColumn,
            string sortByColumnHeader, string filter, int cellPriority, int expandTypeInt, bool cellIsIgnoreVirtualExpert, string sbaId, bool isTagBased,
            string expertAction, string expertActionImageBase64, bool isExpertActionInstalled, bool isExpertActionAuthorized, bool cellEnabled = true)
            : base(tableName, columnOrPreset, tableNameDisplay)
        {
            _sortedType = sortedType;
            _sortByColumn = sortByColumn;
            _sortByColumnHeader = sortByColumnHeader;
            _filter = filter;
            _cellPriority = cellPriority;
            _cellEnabled = cellEnabled;
            _expandTypeInt = expandTypeInt;
            _cellIsIgnoreVirtualExpert = cellIsIgnoreVirtualExpert;
            _sbaId = sbaId;
            _isTagBased = isTagBased;
            _expertAction = expertAction;
            _expertActionImageBase64 = expertActionImageBase64;
            _isExpertActionInstalled = isExpertActionInstalled;
            _isExpertActionAuthorized = isExpertActionAuthorized;
        }

        /// <summary>
        ///  For selecting main computer cell
        /// </summary>
        public DrillDownToCellModel(string tableName, string columnOrPreset, int expandTypeInt, string tableNameDisplay) :
            base(tableName, columnOrPreset, tableNameDisplay)
        {
            // Note that expandTypeInt comes before tableNameDisplay here, unlike the other
            // constructor. Every field not set here keeps its default: strings are null, numbers
            // 0, flags false and SortedType default(SortedType). Only CellEnabled is forced to
            // true.
            _expandTypeInt = expandTypeInt;
            _cellEnabled = true;
        }

        public SortedType SortedType => _sortedType;

        public string SortByColumn => _sortByColumn;

        public string SortByColumnHeader => _sortByColumnHeader;

        public string Filter => _filter;

        public int CellPriority => _cellPriority;

        public bool CellEnabled => _cellEnabled;

        public int ExpandTypeInt => _expandTypeInt;

        public bool CellIsIgnoreVirtualExpert => _cellIsIgnoreVirtualExpert;

        public string SbaId => _sbaId;

        public bool IsTagBased => _isTagBased;

        public string ExpertAction => _expertAction;

        public string ExpertActionImageBase64 => _expertActionImageBase64;

        public bool IsExpertActionInstalled => _isExpertActionInstalled;

        public bool IsExpertActionAuthorized => _isExpertActionAuthorized;

        /// <summary>
        /// True when SbaId has any text: null or "" gives false, and "a" gives true.
        /// </summary>
        public bool IsActionRule => !string.IsNullOrEmpty(SbaId);

        public bool IsUndesiredNavigationForCUD()
        {
            // Plain string equality, so only the exact, case-sensitive table name Sessions returns
            // true.
            return TableName == "Sessions"; 
        }

        public ExpandType ExpandType
        {
            get
            {
                try
                {
                    // Casts the stored integer to the enum each time it is read, so the result
                    // always tracks ExpandTypeInt.
                    return (ExpandType)ExpandTypeInt;
                }
                catch
                {
                    return ExpandType.None;
                }
            }
        }

        public bool Equals(DrillDownToCellModel other)
        {
            // The base typed Equals handles null, the same reference and the three inherited
            // strings, so other is known to be non-null past this line.
            if (!base.Equals(other))
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if (SortedType == other.SortedType &&
                SortByColumn == other.SortByColumn &&
                SortByColumnHeader == other.SortByColumnHeader &&
                Filter == other.Filter &&
                CellPriority == other.CellPriority &&
                CellEnabled == other.CellEnabled &&
                ExpandTypeInt == other.ExpandTypeInt &&
                CellIsIgnoreVirtualExpert == other.CellIsIgnoreVirtualExpert &&
                SbaId == other.SbaId &&
                IsTagBased == other.IsTagBased &&
                ExpertActionImageBase64 == other.ExpertActionImageBase64 &&
                IsExpertActionInstalled == other.IsExpertActionInstalled && 
                IsExpertActionAuthorized == other.IsExpertActionAuthorized && 
                IsActionRule == other.IsActionRule &&
                ExpandType == other.ExpandType)
                return true;

            return false;
        }

        /// <summary>
        /// Starts from the base hash so that the inherited strings count, then adds each rule
        /// setting in a fixed order. Null strings add 0, and in an unchecked context overflowing
        /// products wrap.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = -1554026230;
            hash = hash * -1521134295 + base.GetHashCode();
            hash = hash * -1521134295 + SortedType.GetHashCode();
            hash = hash * -1521134295 + (SortByColumn == null ? 0 : SortByColumn.GetHashCode());
            hash = hash * -1521134295 + (SortByColumnHeader == null ? 0 : SortByColumnHeader.GetHashCode());
            hash = hash * -1521134295 + (Filter == null ? 0 : Filter.GetHashCode());
            hash = hash * -1521134295 + CellPriority.GetHashCode();
            hash = hash * -1521134295 + CellEnabled.GetHashCode();
            hash = hash * -1521134295 + ExpandTypeInt.GetHashCode();
            hash = hash * -1521134295 + CellIsIgnoreVirtualExpert.GetHashCode();
            hash = hash * -1521134295 + (SbaId == null ? 0 : SbaId.GetHashCode());
            hash = hash * -1521134295 + IsTagBased.GetHashCode();
            hash = hash * -1521134295 + (ExpertActionImageBase64 == null ? 0 : ExpertActionImageBase64.GetHashCode());
            hash = hash * -1521134295 + IsExpertActionInstalled.GetHashCode();
            hash = hash * -1521134295 + IsExpertActionAuthorized.GetHashCode();
            hash = hash * -1521134295 + IsActionRule.GetHashCode();
            hash = hash * -1521134295 + ExpandType.GetHashCode();
            return hash;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DrillDownToCellModel);
        }

        /// <summary>
        /// Hides rather than overrides the base Clone, so a call through a DrillDownCellModel
        /// reference runs the base method and returns a plain DrillDownCellModel with only the
        /// three inherited strings.
        /// </summary>
        public new DrillDownToCellModel Clone()
        {
            // CellEnabled goes last, into the optional parameter, so a disabled cell stays
            // disabled in the copy.
            var cell = new DrillDownToCellModel(
                TableName, ColumnOrPreset, TableNameDisplay,
                SortedType, SortByColumn, SortByColumnHeader, Filter, CellPriority, ExpandTypeInt, CellIsIgnoreVirtualExpert,
                SbaId, IsTagBased, ExpertAction, ExpertActionImageBase64, IsExpertActionInstalled, IsExpertActionAuthorized, CellEnabled);
            return cell;
        }
    }
}
