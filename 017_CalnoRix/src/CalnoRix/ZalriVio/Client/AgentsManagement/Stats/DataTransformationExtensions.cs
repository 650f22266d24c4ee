/*
 * LINQ helpers for per-group statistics. GroupByColumn keys records by the string form of one
 * column, and the WriteId overloads reduce each group to one ZalriVioRecordData stamped with the
 * group key. Chaining the two gives one output record per distinct non-empty column value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Logging;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.DataTypes;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public static partial class DataTransformationExtensions
    {
        /// <summary>
        /// Maps each record through selector, combines the results with Reduce using
        /// reduceOperation, then writes the group key as the id.
        /// </summary>
        public static IEnumerable<ZalriVioRecordData> WriteId<TRecord>(this IEnumerable<IGrouping<string, TRecord>> groupedRecords, Func<TRecord, ZalriVioRecordData> selector, ReduceOperation reduceOperation) where TRecord : paRecord
            => groupedRecords.Select(group => Reduce(group.Select(selector), reduceOperation, false).WriteId(group.Key));

        /// <summary>
        /// The caller's reduce function receives the whole group instead of a per-record selector.
        /// </summary>
        public static IEnumerable<ZalriVioRecordData> WriteId<TRecord>(this IEnumerable<IGrouping<string, TRecord>> groupedRecords, Func<IEnumerable<TRecord>, ZalriVioRecordData> reduce) where TRecord : paRecord
            => groupedRecords.Select(group => reduce(group).WriteId(group.Key));

        public static IEnumerable<IGrouping<string, T>> GroupByColumn<T>(this IEnumerable<T> records, string groupByColumnName) where T : paRecord
        {
            // Records whose column value converts to null or empty are dropped before grouping;
            // values A, A, B and empty give group A with two records and B with one.
            return records
                .Where(
                    record => Convert.ToString(record.GetValue(groupByColumnName)).IsNullOrEmpty() == false)
                .GroupBy(
                    record => Convert.ToString(record.GetValue(groupByColumnName)));
        }
    }
}
