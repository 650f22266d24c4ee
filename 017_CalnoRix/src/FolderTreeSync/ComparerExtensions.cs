/*
 * Equality comparers that treat stress thresholds and counter stress settings as equal when their
 * field values match, rather than by reference. The client and model forms of the threshold
 * descriptor get identical rules. The counter model comparer reuses the threshold model comparer
 * for its mid and high thresholds. Each Equals treats two nulls as equal and one null as unequal.
 * Each GetHashCode folds the fields together with multiply-by-397 and XOR.
 */
using ZalriVio.ConfigurationModels.Models.Stress;
using CalnoRix.ZalriVio.Client;
using System.Collections.Generic;

namespace FolderTreeSync
{
    class CounterThresholdDescriptorComparer : IEqualityComparer<CalnoRix.ZalriVio.Client.CounterThresholdDescriptor>
    {
        /// <summary>
        /// Compares Threshold, DurationInSeconds, TimeUnits and LoadValue only; Enabled, which the
        /// mapper copies onto this type, has no effect on the result.
        /// </summary>
        public bool Equals(CounterThresholdDescriptor x, CounterThresholdDescriptor y)
        {
            // Covers the same instance as well as both arguments being null.
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            return x.Threshold == y.Threshold &&
                   x.DurationInSeconds == y.DurationInSeconds &&
                   x.TimeUnits == y.TimeUnits &&
                   x.LoadValue == y.LoadValue;
        }

        /// <summary>
        /// obj is dereferenced, so a null argument throws rather than hashing to a fixed value.
        /// </summary>
        public int GetHashCode(CounterThresholdDescriptor obj)
        {
            // unchecked lets the multiplications wrap on overflow instead of throwing in a checked
            // build. Example: if Threshold hashes to 10 and DurationInSeconds is 60, step two
            // gives (10*397)^60 = 3970^60 = 4030.
            unchecked
            {
                var hashCode = obj.Threshold.GetHashCode();
                hashCode = (hashCode * 397) ^ obj.DurationInSeconds;
                hashCode = (hashCode * 397) ^ (int)obj.TimeUnits;
                hashCode = (hashCode * 397) ^ obj.LoadValue;
                return hashCode;
            }
        }
    }

    class CounterThresholdDescriptorModelComparer : IEqualityComparer<CounterThresholdDescriptorModel>
    {
        public bool Equals(CounterThresholdDescriptorModel x, CounterThresholdDescriptorModel y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            return x.Threshold == y.Threshold &&
                   x.DurationInSeconds == y.DurationInSeconds &&
                   x.TimeUnits == y.TimeUnits &&
                   x.LoadValue == y.LoadValue;
        }

        /// <summary>
        /// Mirrors the client comparer's hash step by step, over the same four fields.
        /// </summary>
        public int GetHashCode(CounterThresholdDescriptorModel obj)
        {
            unchecked
            {
                var hashCode = obj.Threshold.GetHashCode();
                hashCode = (hashCode * 397) ^ obj.DurationInSeconds;
                hashCode = (hashCode * 397) ^ (int)obj.TimeUnits;
                hashCode = (hashCode * 397) ^ obj.LoadValue;
                return hashCode;
            }
        }
    }

    class CounterStressDescriptorModelComparer : IEqualityComparer<CounterStressDescriptorModel>
    {
        /// <summary>
        /// One threshold comparer instance is kept per counter comparer and reused for both
        /// thresholds.
        /// </summary>
        private readonly IEqualityComparer<CounterThresholdDescriptorModel> _counterThresholdDescriptorModelComparer = new CounterThresholdDescriptorModelComparer();

        public bool Equals(CounterStressDescriptorModel x, CounterStressDescriptorModel y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            // Mid and high thresholds compare by value through the threshold comparer, so two null
            // thresholds match while a null and a non-null one do not.
            return x.CounterName == y.CounterName &&
                   x.FilterName == y.FilterName &&
                   x.SeverityBy == y.SeverityBy &&
                   _counterThresholdDescriptorModelComparer.Equals(x.MidValue, y.MidValue) &&
                   _counterThresholdDescriptorModelComparer.Equals(x.HighValue, y.HighValue) &&
                   x.ErrStressLevel == y.ErrStressLevel &&
                   x.NAStressLevel == y.NAStressLevel
            ;
        }

        public int GetHashCode(CounterStressDescriptorModel obj)
        {
            unchecked
            {
                // Null names and thresholds fold in as 0 so the hash never dereferences them; the
                // thresholds contribute their own GetHashCode, not the threshold comparer's.
                var hashCode = obj.CounterName?.GetHashCode() ?? 0;
                hashCode = (hashCode * 397) ^ (obj.FilterName?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ obj.SeverityBy.GetHashCode();
                hashCode = (hashCode * 397) ^ (obj.MidValue?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (obj.HighValue?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (int)obj.ErrStressLevel;
                hashCode = (hashCode * 397) ^ (int)obj.NAStressLevel;
                return hashCode;
            }
        }
    }
}
