using System;

namespace CalnoRix.ZalriVio.Schema.FilterEditorInfos
{
    /// <summary>
    /// How a column's values are entered and read in a filter, kept in the field's settings under
    /// "FilterEditorInfo". The filter editor, the trigger mapper and the command line read
    /// FilterEditorType ("string", "enum", "keyValue", "NumericType", "TimeSpan", ...) to choose how
    /// a typed value is parsed.
    /// </summary>
    [Serializable]
    public abstract class FilterEditorInfo
    {
        protected FilterEditorInfo(string filterEditorType)
        {
            FilterEditorType = filterEditorType;
        }

        public string FilterEditorType { get; private set; }
    }
}
