/*
 * Checks whether a value is at or below a threshold, with a null value always passing.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
    using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
    using System;

    public class LowerComparePolicy : IComparePolicy
    {
        public bool CompareValues(IComparable otherValue, IComparable thresholdValue)
        {
            if (otherValue == null)
            {
                return true;
            }
            // A non-null value never passes against a null threshold, so null acts as the smallest
            // value.
            if (thresholdValue == null)
            {
                return false;
            }
            return otherValue.CompareTo(thresholdValue) <= 0;
        }
    }
}
