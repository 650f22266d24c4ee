using System;

namespace CalnoRix.ZalriVio.Schema.FilterEditorInfos
{
    /// <summary>
    /// A network rate column kept in kilobytes and entered in bits (the value times 1024 times 8).
    /// </summary>
    [Serializable]
    public class FilterEditorNetMemoryType : FilterEditorInfo
    {
        public FilterEditorNetMemoryType()
            : base("NetMemoryType")
        {
        }
    }
}
