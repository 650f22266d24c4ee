/*
 * Inequality compare policy with explicit null handling. Exactly one null side gives true, both
 * null gives false, and otherwise the values differ when CompareTo is not zero. Example: 5 against
 * 5 is false, and null against 5 is true.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
    using System;

    public class NotEqualsComparePolicy :
        Interfaces.IComparePolicy
    {
        public NotEqualsComparePolicy() { }

        public bool CompareValues(IComparable otherValue, IComparable thresholdValue)
        {
            if (otherValue == null)
            {
                if (thresholdValue != null)
                {
                    return true;
                }
            }

            if (otherValue != null && thresholdValue == null)
            {
                return true;
            }

            // Only reached with otherValue null when thresholdValue is also null.
            if (otherValue == null)
            {
                return false;
            }

            return otherValue.CompareTo(thresholdValue) != 0;
        }
    }

}
