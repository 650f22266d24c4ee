using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Schema.FilterEditorInfos
{
    /// <summary>
    /// A column whose values are chosen by label: each label of the collection stands for the
    /// value that filters compare against.
    /// </summary>
    [Serializable]
    public class FilterEditorKeyValueInfo : FilterEditorInfo
    {
        public FilterEditorKeyValueInfo(IReadOnlyDictionary<string, object> keyValueCollection)
            : base("keyValue")
        {
            KeyValueCollection = keyValueCollection;
        }

        public IReadOnlyDictionary<string, object> KeyValueCollection { get; private set; }
    }
}
