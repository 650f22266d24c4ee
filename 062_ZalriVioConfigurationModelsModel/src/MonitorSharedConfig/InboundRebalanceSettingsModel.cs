/*
 * Immutable holder for a rebalance interval and two float thresholds, built by Newtonsoft.Json
 * through the marked constructor and compared by value on all three properties.
 */
using System;
using Newtonsoft.Json;

namespace ZalriVio.ConfigurationModels.Models.MonitorSharedConfig
{
    public class InboundRebalanceSettingsModel : IEquatable<InboundRebalanceSettingsModel>
    {
        public const int DefaultIntervalInMin = 0;
        public const float DefaultUpperThreshold = 0.8F;
        public const float DefaultLowerThreshold = 0.5F;

        /// <summary>
        /// The properties are get-only, so deserialization must supply their values through these
        /// parameters.
        /// </summary>
        [JsonConstructor]
        public InboundRebalanceSettingsModel(int intervalInMin = DefaultIntervalInMin, 
                                             float upperThreshold = DefaultUpperThreshold, 
                                             float lowerThreshold = DefaultLowerThreshold)
        {
            IntervalInMin = intervalInMin;
            UpperThreshold = upperThreshold;
            LowerThreshold = lowerThreshold;
        }

        public int IntervalInMin { get; }
        public float UpperThreshold { get; }
        public float LowerThreshold { get; }

        public bool Equals(InboundRebalanceSettingsModel other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Thresholds are compared exactly with ==, so a NaN threshold makes two distinct
            // instances unequal; only the reference check above lets such an instance equal
            // itself.
            return IntervalInMin == other.IntervalInMin && UpperThreshold == other.UpperThreshold && LowerThreshold == other.LowerThreshold;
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

            // Requiring the exact runtime type keeps a subclass instance from equalling a base
            // instance through this overload.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((InboundRebalanceSettingsModel)obj);
        }

        public override int GetHashCode()
        {
            // Mixes the same three fields that Equals compares, so equal instances hash alike; for
            // example, an IntervalInMin of 2 contributes 794 before the first XOR.
            return ((IntervalInMin * 397) ^ UpperThreshold.GetHashCode()) * 397 ^ LowerThreshold.GetHashCode();
        }
    }
}
