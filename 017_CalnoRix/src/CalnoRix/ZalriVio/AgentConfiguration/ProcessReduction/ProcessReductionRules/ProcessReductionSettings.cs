using System;
using ZalriVio.Common.Enums;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.AgentConfiguration.ProcessReduction.ProcessReductionRules
{
    /// <summary>
    /// The process reduction settings sent to agents: whether it is on, the processes always
    /// reported (inclusion) and never reported (exclusion), keyed by rule id, and the threshold
    /// above which any other process is reported.
    /// </summary>
    [Serializable]
    public class ProcessReductionSettings : BaseAgentConfiguration
    {
        public ProcessReductionSettings()
        {
            Type = AgentConfigurationType.ProcessReduction;
            InclusionList = new KeyedConfigurationCollection<AgentConfigurationRule>();
            ExclusionList = new KeyedConfigurationCollection<AgentConfigurationRule>();
            ThresholdRule = new ProcessReductionThresholdRule();
        }

        /// <summary>
        /// Settings with empty lists and a default threshold, for when none has been stored.
        /// </summary>
        public static ProcessReductionSettings Default => new ProcessReductionSettings();

        public bool Enable { get; set; }

        public KeyedConfigurationCollection<AgentConfigurationRule> InclusionList { get; set; }

        public KeyedConfigurationCollection<AgentConfigurationRule> ExclusionList { get; set; }

        public ProcessReductionThresholdRule ThresholdRule { get; set; }
    }
}
