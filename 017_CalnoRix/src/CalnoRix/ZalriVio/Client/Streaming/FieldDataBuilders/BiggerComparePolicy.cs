/*
 * Checks whether a value is at or above a threshold, with null counted as the smallest value.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
    using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
    using System;

    public class BiggerComparePolicy : IComparePolicy
    {
        public bool CompareValues(IComparable otherValue, IComparable thresholdValue)
        {
            if (otherValue == null)
            {
                return thresholdValue == null;
            }
            if (thresholdValue == null)
            {
                return true;
            }
            // Equal values pass: 3 against 3 gives 0, and 0 >= 0 is true.
            return otherValue.CompareTo(thresholdValue) >= 0;
        }
    }
}
