/*
 * Describes one counter threshold as a fixed value: a ulong limit, a duration, a time unit, a load
 * value and an on/off flag, all set by the constructor.
 */
using ZalriVio.Common.Enums;

namespace ZalriVio.ConfigurationModels.Models.Stress
{
    public class CounterThresholdDescriptorModel
    {
        private readonly ulong _threshold;
        private readonly int _durationInSeconds;
        private readonly TimeUnits _timeUnits;
        private readonly int _loadValue;
        private readonly bool _enabled;

        public CounterThresholdDescriptorModel(ulong threshold, int durationInSeconds, TimeUnits timeUnits, int loadValue, bool enabled)
        {
            _threshold = threshold;
            // Stored exactly as passed; the constructor does not convert it using _timeUnits.
            _durationInSeconds = durationInSeconds;
            _timeUnits = timeUnits;
            _loadValue = loadValue;
            _enabled = enabled;
        }

        public ulong Threshold => _threshold;

        public int DurationInSeconds => _durationInSeconds;

        public TimeUnits TimeUnits => _timeUnits;

        public int LoadValue => _loadValue;

        public bool Enabled => _enabled;
    }
}
