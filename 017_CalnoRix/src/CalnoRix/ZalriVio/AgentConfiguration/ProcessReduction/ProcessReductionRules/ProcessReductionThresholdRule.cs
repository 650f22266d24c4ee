using System;

namespace CalnoRix.ZalriVio.AgentConfiguration.ProcessReduction.ProcessReductionRules
{
    /// <summary>
    /// A process whose CPU, memory (RAM, bytes) or disk IOPS stays above these values for the
    /// given number of seconds is reported even when no list names it.
    /// </summary>
    [Serializable]
    public class ProcessReductionThresholdRule
    {
        public ProcessReductionThresholdRule()
        {
            RuleId = Guid.NewGuid().ToString();
        }

        public string RuleId { get; set; }

        public int CPU { get; set; }

        public long RAM { get; set; }

        public int DiskIOPS { get; set; }

        public int ConsistencyDurationInSeconds { get; set; }
    }
}
