/*
 * Process-reduction settings for an agent: the process names to include, the names to exclude, a
 * threshold rule and an enable flag. The constructor copies both name lists into case-insensitive
 * sets, and the static Default gives empty lists, the default threshold rule, enabled, and a
 * LastModified of 0. GetKey returns the configuration type's name. Equality and the hash cover the
 * two sets, the rule and the flag, but not LastModified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.AgentSettings;

namespace ZalriVio.ConfigurationModels.Models.ProcessReduction
{
    public class ProcessReductionModel : BaseDynamicAgentConfigurationModel, ICoreKeyedModel, IEquatable<ProcessReductionModel>
    {
        private readonly HashSet<string> _inclusionList;
        private readonly HashSet<string> _exclusionList;
        private readonly ProcessReductionThresholdRuleModel _thresholdRuleModel;
        private readonly bool _enable;

        public ProcessReductionModel(IEnumerable<string> inclusionList, IEnumerable<string> exclusionList, ProcessReductionThresholdRuleModel thresholdRuleModel, bool enable, long lastModified)
        {
            // InvariantCultureIgnoreCase folds entries that differ only by case, so the list
            // ["App.exe", "APP.EXE"] becomes a set with one entry; a null list throws
            // ArgumentNullException from the HashSet constructor.
            _inclusionList = new HashSet<string>(inclusionList, StringComparer.InvariantCultureIgnoreCase);
            _exclusionList = new HashSet<string>(exclusionList, StringComparer.InvariantCultureIgnoreCase);
            _thresholdRuleModel = thresholdRuleModel;
            _enable = enable;
            // LastModified is assigned here but left out of Equals and GetHashCode, so two models
            // that differ only in this value compare equal.
            LastModified = lastModified;
        }

        public override AgentConfigurationType Type => AgentConfigurationType.ProcessReduction;
        public HashSet<string> InclusionList => _inclusionList;
        public HashSet<string> ExclusionList => _exclusionList;
        public ProcessReductionThresholdRuleModel ThresholdRuleModel => _thresholdRuleModel;
        public bool Enable => _enable;
        /// <summary>
        /// Each read of Default builds a new instance, along with a new default threshold rule.
        /// </summary>
        public static ProcessReductionModel Default => new ProcessReductionModel(new List<string>(), new List<string>(), ProcessReductionThresholdRuleModel.Default, true, 0);
        /// <summary>
        /// The key is the enum value's name, so every instance has the key "ProcessReduction".
        /// </summary>
        public string GetKey() => Type.ToString();

        public bool Equals(ProcessReductionModel other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // SequenceEqual compares the sets item by item in enumeration order, using the default
            // case-sensitive string comparison rather than the sets' own comparer.
            return InclusionList.SequenceEqual(other.InclusionList) && 
                   ExclusionList.SequenceEqual(other.ExclusionList) && 
                   Enable == other.Enable &&
                   ThresholdRuleModel.Equals(other.ThresholdRuleModel);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((ProcessReductionModel)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Each field is folded in by multiplying the running value by 397 and XOR-ing in
                // the next hash; the unchecked block lets the multiplication wrap instead of
                // throwing.
                var hashCode = (InclusionList != null ? InclusionList.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ExclusionList != null ? ExclusionList.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ThresholdRuleModel != null ? ThresholdRuleModel.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ Enable.GetHashCode();
                return hashCode;
            }
        }
    }
}
