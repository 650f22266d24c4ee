using System;

namespace CalnoRix.ZalriVio.Schema.FilterEditorInfos
{
    /// <summary>
    /// A numeric column whose values are entered with the given number of decimal places.
    /// </summary>
    [Serializable]
    public class FilterEditorNumericInfo : FilterEditorInfo
    {
        public FilterEditorNumericInfo(int decimalPlaces)
            : base("NumericType")
        {
            DecimalPlaces = decimalPlaces;
        }

        public int DecimalPlaces { get; private set; }
    }
}
