using System;
using ZalriVio.ConfigurationModels.Models.DrillDownConfiguration;
using Newtonsoft.Json;

namespace ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules
{
    /// <summary>
    /// One drill-down rule: from a cell of one table to a cell (or action) of another, with its
    /// order among the table's rules.
    /// </summary>
    public class DrilldownRuleConfigModel : IEquatable<DrilldownRuleConfigModel>
    {
        [JsonConstructor]
        public DrilldownRuleConfigModel(string drillDownRuleID, DrillDownCellModel from, DrillDownToCellModel to, bool isCommon, short enabled,
            int priority, bool isIgnoreVirtualExpert, string objectPath)
        {
            DrillDownRuleID = drillDownRuleID;
            From = from;
            To = to;
            IsCommon = isCommon;
            Enabled = enabled;
            Priority = priority;
            IsIgnoreVirtualExpert = isIgnoreVirtualExpert;
            ObjectPath = objectPath;
        }

        /// <summary>
        /// A new private rule: a fresh id, enabled (1), not ignored by the virtual expert.
        /// </summary>
        public DrilldownRuleConfigModel(int priority, DrillDownCellModel from, DrillDownToCellModel to)
            : this(Guid.NewGuid().ToString(), from, to, false, 1, priority, false, null)
        {
        }

        public string DrillDownRuleID { get; }

        public DrillDownCellModel From { get; }

        public DrillDownToCellModel To { get; }

        public bool IsCommon { get; }

        public short Enabled { get; }

        public int Priority { get; }

        public bool IsIgnoreVirtualExpert { get; }

        public string ObjectPath { get; }

        /// <summary>
        /// The id is kept; the cells are copied.
        /// </summary>
        public DrilldownRuleConfigModel Clone()
        {
            return new DrilldownRuleConfigModel(DrillDownRuleID, From?.Clone(), To?.Clone(), IsCommon, Enabled, Priority, IsIgnoreVirtualExpert, ObjectPath);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DrilldownRuleConfigModel);
        }

        public bool Equals(DrilldownRuleConfigModel other)
        {
            if (other == null) { return false; }
            if (ReferenceEquals(this, other)) { return true; }
            return DrillDownRuleID == other.DrillDownRuleID &&
                   (From?.Equals(other.From) ?? other.From == null) &&
                   (To?.Equals(other.To) ?? other.To == null) &&
                   IsCommon == other.IsCommon && Enabled == other.Enabled && Priority == other.Priority &&
                   IsIgnoreVirtualExpert == other.IsIgnoreVirtualExpert && ObjectPath == other.ObjectPath;
        }

        public override int GetHashCode()
        {
            return DrillDownRuleID?.GetHashCode() ?? 0;
        }
    }
}
