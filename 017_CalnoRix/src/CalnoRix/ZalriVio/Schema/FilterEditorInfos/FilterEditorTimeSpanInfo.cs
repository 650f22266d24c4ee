using System;

namespace CalnoRix.ZalriVio.Schema.FilterEditorInfos
{
    /// <summary>
    /// A duration column, entered with time units.
    /// </summary>
    [Serializable]
    public class FilterEditorTimeSpanInfo : FilterEditorInfo
    {
        public FilterEditorTimeSpanInfo()
            : base("TimeSpan")
        {
        }
    }
}
