using System;
using System.Linq;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// A secondary index over one field of a table. A multi-value index splits the field value
    /// and indexes the record under each part.
    /// </summary>
    public class ZalriVioTableIndexDescriptor
    {
        public ZalriVioTableIndexDescriptor(string tableName, string fieldName, bool isMultiValue = false, IndexDelimiterSpliter delimiter = IndexDelimiterSpliter.None)
        {
            TableName = tableName;
            FieldName = fieldName;
            IsMultiValue = isMultiValue;
            Splitter = delimiter;
        }

        public string TableName { get; private set; }

        public string FieldName { get; private set; }

        public bool IsMultiValue { get; private set; }

        public IndexDelimiterSpliter Splitter { get; private set; }

        /// <summary>
        /// Values for which this predicate holds are not indexed.
        /// </summary>
        public Func<object, bool> IgnoreValuePredicate { get; set; }

        /// <summary>
        /// Splits a field value (as text) into the keys a multi-value index files the record
        /// under. Empty parts are dropped, so "g1,,g2" gives g1 and g2.
        /// </summary>
        public Func<string, string[]> DescriptorSplitterFunc
        {
            get
            {
                switch (Splitter)
                {
                    case IndexDelimiterSpliter.Comma:
                        return value => value == null
                            ? new string[0]
                            : value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
                    default:
                        return value => value == null ? new string[0] : new[] { value };
                }
            }
        }
    }
}
