using System.Collections.Generic;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// How the load time of the named processes is measured.
    /// </summary>
    public class AppLoadTimeRule
    {
        public int FirstEvaluationTimeSec { get; set; }

        public int EvaluationTimeoutSec { get; set; }

        public int AttenuationThresholdPercentage { get; set; }

        public int DiscretizationPeriodMs { get; set; }

        public bool MonitorIO { get; set; }

        public List<string> ProcessNames { get; set; }
    }
}
