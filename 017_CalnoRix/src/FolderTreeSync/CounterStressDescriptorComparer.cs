/*
 * Decides whether two counter stress descriptors match, field by field. The two threshold values
 * are delegated to CounterThresholdDescriptorComparer. A combined hash is built over the same
 * seven fields.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;

namespace FolderTreeSync
{
    internal class CounterStressDescriptorComparer : IEqualityComparer<CounterStressDescriptor>
    {
        private readonly IEqualityComparer<CounterThresholdDescriptor> _CounterThresholdDescriptorComparer = new CounterThresholdDescriptorComparer();

        public bool Equals(CounterStressDescriptor x, CounterStressDescriptor y)
        {
            // Also covers both arguments being null.
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
            {
                return false;
            }

            // String fields use ordinal value equality through ==. A difference in any single
            // field makes the descriptors unequal.
            return x.CounterName == y.CounterName &&
                   x.FilterName == y.FilterName &&
                   x.SeverityBy == y.SeverityBy &&
                   _CounterThresholdDescriptorComparer.Equals(x.MidValue, y.MidValue) &&
                   _CounterThresholdDescriptorComparer.Equals(x.HighValue, y.HighValue) &&
                   x.ErrStressLevel == y.ErrStressLevel &&
                   x.NAStressLevel == y.NAStressLevel;
        }

        public int GetHashCode(CounterStressDescriptor obj)
        {
            const int k_Prime = 397;

            // Overflow wraps instead of throwing. Each step multiplies the running hash by 397 and
            // XORs in the next field, with null strings or thresholds contributing 0. For example,
            // a CounterName hash of 1 and a null FilterName give 1 * 397 ^ 0 = 397.
            unchecked
            {
                var hashCode = obj.CounterName?.GetHashCode() ?? 0;
                hashCode = (hashCode * k_Prime) ^ (obj.FilterName?.GetHashCode() ?? 0);
                hashCode = (hashCode * k_Prime) ^ obj.SeverityBy.GetHashCode();
                hashCode = (hashCode * k_Prime) ^ (obj.MidValue?.GetHashCode() ?? 0);
                hashCode = (hashCode * k_Prime) ^ (obj.HighValue?.GetHashCode() ?? 0);
                hashCode = (hashCode * k_Prime) ^ (int) obj.ErrStressLevel;
                hashCode = (hashCode * k_Prime) ^ (int) obj.NAStressLevel;

                return hashCode;
            }
        }
    }
}
