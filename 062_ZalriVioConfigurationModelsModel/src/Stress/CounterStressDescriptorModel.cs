/*
 * Holds a fixed description of how one counter, narrowed by a filter name, is graded for stress.
 * It records which counter property drives severity, two threshold descriptors for the mid and
 * high levels, and the levels to use for errors and for NA. Every value is set once by the
 * constructor and read back through getter-only properties. The constructor checks nothing, so
 * null names or thresholds pass through unchanged.
 */
using ZalriVio.Common.Enums;

namespace ZalriVio.ConfigurationModels.Models.Stress
{
    public class CounterStressDescriptorModel
    {
        private readonly string _counterName;
        private readonly string _filterName;
        private readonly CounterProperties _severityBy;
        private readonly CounterThresholdDescriptorModel _midValue;
        private readonly CounterThresholdDescriptorModel _highValue;
        private readonly CounterErrorStressLevel _errStressLevel;
        /// <summary>
        /// Kept separate from _errStressLevel, though it has the same enum type, so the two cases
        /// can hold different levels.
        /// </summary>
        private readonly CounterErrorStressLevel _naStressLevel;

        public CounterStressDescriptorModel(string counterName, string filterName, CounterProperties severityBy, CounterThresholdDescriptorModel midValue, CounterThresholdDescriptorModel highValue, CounterErrorStressLevel errStressLevel, CounterErrorStressLevel naStressLevel)
        {
            _counterName = counterName;
            _filterName = filterName;
            _severityBy = severityBy;
            _midValue = midValue;
            _highValue = highValue;
            _errStressLevel = errStressLevel;
            _naStressLevel = naStressLevel;
        }

        public string CounterName => _counterName;

        public string FilterName => _filterName;

        public CounterProperties SeverityBy => _severityBy;

        public CounterThresholdDescriptorModel MidValue => _midValue;

        public CounterThresholdDescriptorModel HighValue => _highValue;

        public CounterErrorStressLevel ErrStressLevel => _errStressLevel;

        public CounterErrorStressLevel NAStressLevel => _naStressLevel;
    }
}
