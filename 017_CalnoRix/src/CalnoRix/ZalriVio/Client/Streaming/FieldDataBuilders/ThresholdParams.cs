/*
 * Holds one threshold rule for a column; Compare passes the candidate value first and the stored
 * Value second to Comparer, which must be set before the call.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
    public class ThresholdParams
    {
        public string ColumnName { get; set; }
        public Interfaces.IComparePolicy Comparer { get; set; }
        public IComparable Value { get; set; }
        public SchemaAdapters.RecordValueExtractor.ValueExtractors.IValueExtractor ValueExtractor { get; set; }
        public Type ClrType { get; set; }

        public bool Compare(IComparable other)
        {
            return this.Comparer.CompareValues(other, this.Value);
        }
    }
}
