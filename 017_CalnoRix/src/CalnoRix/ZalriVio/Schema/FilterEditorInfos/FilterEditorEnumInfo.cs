using System;

namespace CalnoRix.ZalriVio.Schema.FilterEditorInfos
{
    /// <summary>
    /// A column whose values are the members of an enum, less the ones excluded (such as a Max
    /// member); with AllowEqualsOnlyComparison only "equals" may compare it.
    /// </summary>
    [Serializable]
    public class FilterEditorEnumInfo : FilterEditorInfo
    {
        public FilterEditorEnumInfo(Type enumType, bool allowEqualsOnlyComparison)
            : this(enumType, null, allowEqualsOnlyComparison)
        {
        }

        public FilterEditorEnumInfo(Type enumType, object[] excludeValues, bool allowEqualsOnlyComparison)
            : base("enum")
        {
            EnumType = enumType;
            ExcludeValues = excludeValues;
            AllowEqualsOnlyComparison = allowEqualsOnlyComparison;
        }

        public Type EnumType { get; private set; }

        public object[] ExcludeValues { get; private set; }

        public bool AllowEqualsOnlyComparison { get; private set; }
    }
}
