using System;

namespace CalnoRix.ZalriVio.Schema.FilterEditorInfos
{
    /// <summary>
    /// A rate column kept in kilobytes per second and entered in bytes (the value times 1024).
    /// </summary>
    [Serializable]
    public class FilterEditorKbpsBytesType : FilterEditorInfo
    {
        public FilterEditorKbpsBytesType()
            : base("KbpsBytesType")
        {
        }
    }
}
