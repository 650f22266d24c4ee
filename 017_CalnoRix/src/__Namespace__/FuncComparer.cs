/*
 * Value-equality comparers for counter stress descriptors and their threshold descriptors, in two
 * parallel sets: one for the client types and one for the configuration Model types. Each stress
 * comparer holds a threshold comparer of the matching kind in a field and uses it for the MidValue
 * and HighValue checks, while the other fields are compared directly. Hash codes fold the fields
 * together by multiplying the running value by 397 and XORing in the next field.
 */
using System;
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Models.Stress;
using CalnoRix.ZalriVio.Client;

namespace __Namespace__
{
    internal class CounterStressDescriptorEquals : IEqualityComparer<CounterStressDescriptor>
    {
        private readonly IEqualityComparer<CounterThresholdDescriptor> counterThresholdDescriptorComparer =
            new CounterThresholdDescriptorEquals();

        public bool Equals(CounterStressDescriptor x, CounterStressDescriptor y)
        {
            // Casting to object makes this a pure reference check that bypasses any == overload on
            // the type, so two nulls or the same instance count as equal.
            if ((object) x == (object)y)
                return true;
            if (x == null || y == null)
                return false;
            return x.CounterName == y.CounterName 
                   && x.FilterName == y.FilterName
                   && x.SeverityBy == y.SeverityBy
                   && counterThresholdDescriptorComparer.Equals(x.MidValue, y.MidValue)
                   && counterThresholdDescriptorComparer.Equals(x.HighValue, y.HighValue)
                   && x.ErrStressLevel == y.ErrStressLevel
                   && x.NAStressLevel == y.NAStressLevel;
        }

        public int GetHashCode(CounterStressDescriptor obj)
        {
            // Multiplication binds tighter than XOR, so each step is (previous * 397) ^ next. Null
            // strings or thresholds contribute 0, and the arithmetic wraps on overflow unless the
            // project enables checked arithmetic. The nested thresholds are hashed with their own
            // GetHashCode, not with the field comparer.
            return ((((((obj.CounterName?.GetHashCode() ?? 0) * 397 ^ (obj.FilterName?.GetHashCode() ?? 0)) * 397 ^ obj.SeverityBy.GetHashCode()) * 397 ^ (obj.MidValue?.GetHashCode() ?? 0)) * 397 ^ (obj.HighValue?.GetHashCode() ?? 0)) * 397 ^ (int)obj.ErrStressLevel) * 397 ^ (int)obj.NAStressLevel;
        }
    }

    internal class CounterStressDescriptorModelEquals : IEqualityComparer<CounterStressDescriptorModel>
    {
        private readonly IEqualityComparer<CounterThresholdDescriptorModel> counterThresholdDescriptorComparer =
            new CounterThresholdDescriptorModelEquals();

        public bool Equals(CounterStressDescriptorModel x, CounterStressDescriptorModel y)
        {
            // Follows the same rules as the client comparer: the same instance or both null is
            // equal, and exactly one null is not.
            if (ReferenceEquals(x, y))
                return true;
            if (x is null || y is null)
                return false;
            return x.CounterName == y.CounterName
                   && x.FilterName == y.FilterName
                   && x.SeverityBy == y.SeverityBy
                   && counterThresholdDescriptorComparer.Equals(x.MidValue, y.MidValue)
                   && counterThresholdDescriptorComparer.Equals(x.HighValue, y.HighValue)
                   && x.ErrStressLevel == y.ErrStressLevel
                   && x.NAStressLevel == y.NAStressLevel;
        }

        public int GetHashCode(CounterStressDescriptorModel obj)
        {
            return ((((((obj.CounterName?.GetHashCode() ?? 0) * 397 ^ (obj.FilterName?.GetHashCode() ?? 0)) * 397 ^
                        obj.SeverityBy.GetHashCode()) * 397 ^ (obj.MidValue?.GetHashCode() ?? 0)) * 397 ^
                      (obj.HighValue?.GetHashCode() ?? 0)) * 397 ^ (int)obj.ErrStressLevel) * 397 ^
                   (int)obj.NAStressLevel;
        }
    }

    internal class CounterThresholdDescriptorEquals : IEqualityComparer<CounterThresholdDescriptor>
    {
        public bool Equals(CounterThresholdDescriptor x, CounterThresholdDescriptor y)
        {
            if ((object) x == (object) y)
                return true;
            if (x == null || y == null)
                return false;
            // Only these four fields are compared. Enabled, which the factory also copies, plays
            // no part.
            return x.Threshold == y.Threshold
                   && x.DurationInSeconds == y.DurationInSeconds
                   && x.TimeUnits == y.TimeUnits
                   && x.LoadValue == y.LoadValue;
        }

        public int GetHashCode(CounterThresholdDescriptor obj)
        {
            // Example: with a Threshold hash of 0, DurationInSeconds 5, TimeUnits 0 and LoadValue
            // 2, the running value is 5, then 1985, then 1985 * 397 = 788045, and finally 788045 ^
            // 2 = 788047.
            return ((obj.Threshold.GetHashCode() * 397 ^ obj.DurationInSeconds) * 397 ^ (int)obj.TimeUnits) * 397 ^ obj.LoadValue;
        }
    }

    internal class CounterThresholdDescriptorModelEquals : IEqualityComparer<CounterThresholdDescriptorModel>
    {
        public bool Equals(CounterThresholdDescriptorModel x, CounterThresholdDescriptorModel y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x is null || y is null)
                return false;
            return x.Threshold == y.Threshold
                   && x.DurationInSeconds == y.DurationInSeconds
                   && x.TimeUnits == y.TimeUnits
                   && x.LoadValue == y.LoadValue;
        }

        public int GetHashCode(CounterThresholdDescriptorModel obj)
        {
            return ((obj.Threshold.GetHashCode() * 397 ^ obj.DurationInSeconds) * 397 ^ (int)obj.TimeUnits) * 397 ^
                   obj.LoadValue;
        }
    }
}
