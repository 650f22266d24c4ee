using System;

namespace CalnoRix.ZalriVio.Schema.FilterEditorInfos
{
    /// <summary>
    /// A rate column entered as a memory size.
    /// </summary>
    [Serializable]
    public class FilterEditorMbpsBytesType : FilterEditorInfo
    {
        public FilterEditorMbpsBytesType()
            : base("MbpsBytesType")
        {
        }
    }
}
