using System;

namespace CalnoRix.ZalriVio.Schema.FilterEditorInfos
{
    /// <summary>
    /// A text column, compared as text or by a regular expression.
    /// </summary>
    [Serializable]
    public class FilterEditorStringInfo : FilterEditorInfo
    {
        public FilterEditorStringInfo()
            : base("string")
        {
        }
    }
}
