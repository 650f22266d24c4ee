/*
 * Checks whether two values are equal, where two nulls are equal and null never equals a non-null
 * value.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
    using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
    using System;

    public class EqualsComparePolicy : IComparePolicy
    {
        public bool CompareValues(IComparable otherValue, IComparable y)
        {
            if (otherValue == null)
            {
                if (y != null)
                {
                    return false;
                }
            }
            if ((otherValue != null) && (y == null))
            {
                return false;
            }
            // Here both values are null, because each case with only one null has already returned
            // false.
            if (otherValue == null)
            {
                return true;
            }
            return otherValue.CompareTo(y) == 0;
        }
    }
}
