/*
 * Helpers for merging query results read from several node iterators. They test whether any
 * iterator can drill down further and drill all of them down one after another. They prune
 * iterators still at position 0 whose smallest current value lies beyond what the advanced
 * iterators have reached. They also sort records by a requested field and tag records with the
 * node they came from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators
{
    /// <summary>
    /// Pairs a batch of read records with an integer backtrack value; both are fixed at
    /// construction and exposed read-only.
    /// </summary>
    public class QueryReadResult
    {
        private readonly IReadOnlyCollection<Schema.ZalriVioRecordData> _records;
        private readonly int _backtrack;

        public QueryReadResult(IReadOnlyCollection<Schema.ZalriVioRecordData> records, int backtrack)
        {
            _records = records;
            _backtrack = backtrack;
        }

        public IReadOnlyCollection<Schema.ZalriVioRecordData> Records => _records;
        public int Backtrack => _backtrack;
    }
    public static class GeneralNodeIteratorExtensions
    {
        /// <summary>
        /// False for an empty sequence; stops at the first iterator that reports more drill-down.
        /// </summary>
        public static bool HasMoreDrillDowns(this IEnumerable<QueryNodeIterator> iterators) => iterators.Any(iterator => iterator.HasMoreDrillDown());

        /// <summary>
        /// Drops position-0 iterators whose current minimum is strictly greater than the largest
        /// current maximum among the advanced iterators, but only when the advanced iterators' page
        /// offsets sum past requestedOffset. Example: advanced offsets 10 and 15 with
        /// requestedOffset 20 give 25 &gt; 20; their maxima 5 and 8 give 8; a position-0 iterator
        /// with minimum 9 is dropped, while one with minimum 8 stays.
        /// </summary>
        public static IEnumerable<QueryNodeIterator> TryToExclude(this IEnumerable<QueryNodeIterator> iterators,
            int requestedOffset, IComparer comparer)
        {
            var pos0Iterators = iterators.Where(iterator => iterator.IsAtPos0()).ToArray();
            // With no position-0 iterators, or with no advanced ones, there is nothing to compare
            // against, so the input is returned unchanged.
            if (pos0Iterators.Length == 0)
                return iterators;

            var nonPos0Iterators = iterators.Where(iterator => !iterator.IsAtPos0())
                .ToArray();
            if (nonPos0Iterators.Length == 0)
                return iterators;

            var maxComparable = nonPos0Iterators
                .GetMaxComparable(iterator => iterator.Current.MaxValue(), comparer);

            if (nonPos0Iterators.Sum(iterator => iterator.ReadingPage.PageOffset()) <=
                requestedOffset
            )
            {
                return iterators;
            }

            var pos0ToExclude = new HashSet<QueryNodeIterator>(
                pos0Iterators.Where(iterator =>
                    comparer.Compare(iterator.Current.MinValue(), maxComparable) > 0));

            if (pos0ToExclude.Count == 0)
                return iterators;

            // Lazy filter over the original sequence, so that sequence is enumerated again when
            // the result is consumed.
            return iterators.Where(iterator => !pos0ToExclude.Contains(iterator));
        }
        /// <summary>
        /// Awaits each iterator in turn, so drill-downs run sequentially in enumeration order
        /// rather than concurrently.
        /// </summary>
        public static async Task DrillDown(this IEnumerable<QueryNodeIterator> iterators, int backtrack,
            CancellationToken cancellationToken)
        {
            foreach (var iterator in iterators)
            {
                await iterator.DrillDown(backtrack, cancellationToken);
            }
        }
        /// <summary>
        /// Returns null for an empty source. A null max is replaced by the next key, and on ties
        /// the earlier key is kept because only a strictly greater comparison replaces it.
        /// </summary>
        public static IComparable GetMaxComparable(this IEnumerable<QueryNodeIterator> source,
            Func<QueryNodeIterator, IComparable> getKey, IComparer comparer)
        {
            IComparable max = null;

            foreach (var item in source)
            {
                var key = getKey(item);
                if (max == null)
                {
                    max = key;
                }
                else if (comparer.Compare(key, max) > 0)
                    max = key;
            }

            return max;
        }
        public static IEnumerable<Schema.ZalriVioRecordData> Sort(this IEnumerable<Schema.ZalriVioRecordData> source,
            QuerySortParams sort)
        {
            if (sort == null)
                return source;

            // Copies the records so the deferred ordering below reads a fixed snapshot of the
            // sequence.
            var tmp = new List<Schema.ZalriVioRecordData>(source);

            // Records that lack the field, or hold a value that is not IComparable, get a null
            // key.
            IComparable GetProp(Schema.ZalriVioRecordData record) =>
                record.GetPropertyValueOrDefault(sort.FieldName, null) as IComparable;
            return sort.SortDirection == QuerySortDirection.Asc
                ? tmp.OrderBy(record => GetProp(record))
                : tmp.OrderByDescending(record => GetProp(record));
        }
        /// <summary>
        /// Null when no sort is given or the field is missing or not IComparable, matching the key
        /// that Sort orders by.
        /// </summary>
        public static IComparable GetComparable(this Schema.ZalriVioRecordData d, QuerySortParams sort)
        {
            if (sort == null)
                return null;

            return d.GetPropertyValueOrDefault(sort.FieldName, null) as IComparable;
        }

        /// <summary>
        /// in order to recognize records nodeId we add temporary (non serializable) property "nodeId" for each "node"
        /// </summary>
        /// <param name="data"></param>
        /// <param name="nodeId"></param>
        public static void AddNonSerializableNodeIdProperty(this IEnumerable<Schema.ZalriVioRecordData> data,
            string nodeId)
        {
            foreach (var record in data)
            {
                // Records already carrying nodeId keep their value, so a second call with another
                // id does not retag them.
                if (!record.HasProperty("nodeId"))
                {
                    PropertyUpdateExtensions.InsertPropertyUpdate(record, "nodeId", nodeId);
                }
            }
        }
    }
}
