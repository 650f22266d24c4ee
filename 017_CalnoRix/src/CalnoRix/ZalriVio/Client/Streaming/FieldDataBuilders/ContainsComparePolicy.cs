/*
 * Compare policy that matches when the string form of the value contains the string form of the
 * threshold. Example: "disk full" against "full" is true. Either side being null gives false.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
    using System;

    public class ContainsComparePolicy :
        Interfaces.IComparePolicy
    {
        public ContainsComparePolicy() { }

        public bool CompareValues(IComparable otherValue, IComparable thresholdValue)
        {
            if (otherValue == null || thresholdValue == null)
            {
                return false;
            }
            // String.Contains(string) is ordinal, so the match is case-sensitive.
            return otherValue.ToString().Contains(thresholdValue.ToString());
        }
    }

}
