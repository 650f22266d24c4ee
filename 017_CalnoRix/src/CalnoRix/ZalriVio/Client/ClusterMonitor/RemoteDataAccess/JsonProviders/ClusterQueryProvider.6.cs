/*
 * Builds one page of cluster query records by pulling pages from several query node iterators
 * until the records still needed are covered, then merging them with earlier read results. The
 * outer loop counts down a record budget. An inner loop narrows the set of iterators when their
 * next pages together hold more records than needed, keeping those whose next page sorts before a
 * chosen iterator's page. Collected pages are kept per iterator, read in one pass at the end, and
 * the merged set is then sorted, offset and trimmed.
 */
using ZalriVio.ConfigurationModels.Abstractions.Models;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.Converters;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.SortSettings;
using CalnoRix.ZalriVio.Common.SortFilters;
using CalnoRix.ZalriVio.Common.SortSettings;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Storage.CListQuery;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public partial class ClusterQueryProvider : ClusterDataProvider
    {
        /// <summary>
        /// Retrieve a list of records, at a specified order, from the query nodes.
        /// Pages are fetched from the nodes until enough records are in memory, then merged with the
        /// already read results, sorted, and up to pageSize records are returned.
        /// </summary>
        /// <param name="iterators"></param>
        /// <param name="readResults"></param>
        /// <param name="sortParams"></param>
        /// <param name="limit"></param>
        /// <param name="pageSize"></param>
        /// <param name="position"></param>
        /// <param name="comparer"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task<List<ZalriVioRecordData>> GetRecordListAsync(QueryNodeIterator[] iterators, IEnumerable<QueryReadResult> readResults,
                                       SortSettingSelected sortParams, int limit, int pageSize, int position,
                                       IComparer<ZalriVioRecordData> comparer, CancellationToken token)
        {
            // The budget starts at pageSize minus position; e.g. pageSize 50 and position 10 give
            // 40. A result of zero or less skips fetching entirely, so only the records from
            // readResults are sorted and returned.
            var remaining = pageSize - position;
            // Holds one page list per iterator, including iterators that are never advanced, so
            // every node takes part in the final read even when it has no pages.
            var pagesByIterator = iterators
              .ToDictionary(node => node, node => new List<IPageInfo>());

            while (remaining > 0)
            {
                // Only iterators with pages left take part; when none remain, the page sum below
                // is zero.
                var activeIterators = iterators.Where(qn => qn.HasPages).ToList();
                var isDone = false;
                var step = 0;
                do
                {
                    var pages = await AsyncEnumerableExtensions.SelectAllAsync(activeIterators, x => x.GetNextPage(token));
                    step = pages.Sum(x => x.Count);
                    // E.g. with 40 records needed and three nodes offering 15 each (45 in total),
                    // taking every page would overshoot the budget, so the set is narrowed.
                    if (step > remaining)
                    {
                        // Ordering by NextPageKey descending decides which iterator's page serves
                        // as the pivot first.
                        var remainingIterators = (await AsyncEnumerableExtensions.SelectAllAsync(activeIterators, x => GetNextPageAsync(x, token)))
                          .OrderByDescending(x => x.NextPageKey)
                          .Select(x => x.Pageable)
                          .ToList();

                        for (var batchIndex = 0; batchIndex < remainingIterators.Count; batchIndex++)
                        {
                            var page = await remainingIterators[batchIndex].GetNextPage(token);
                            // Iterators from the pivot onwards are kept only when their next page
                            // comes before the pivot page under comparer. If the loop ends without
                            // an empty set, the do loop repeats with the narrowed set.
                            var nextIterators = (await AsyncEnumerableExtensions.SelectAllAsync(remainingIterators.Skip(batchIndex), x => GetNextPageFallbackAsync(x, token)))
                              .Where(x => IsNextPageBeforePage(x, page, comparer))
                              .Select(x => x.Pageable)
                              .ToList();
                            if (nextIterators.Count == 0)
                            {
                                isDone = true;
                                break;
                            }
                            activeIterators = nextIterators;
                        }
                    }
                    else
                    {
                        isDone = true;
                    }
                } while (!isDone);

                // A step of zero means no active iterator yielded records, so the loop stops
                // instead of repeating forever.
                if (step == 0)
                {
                    break;
                }

                remaining -= step;
                // Each iterator still active stores its next page and advances, so the next round
                // fetches fresh pages.
                foreach (var currentIterator in activeIterators)
                {
                    var currentPages = pagesByIterator[currentIterator];
                    currentPages.Add(await currentIterator.GetNextPage(token));
                    currentIterator.MoveNext();
                }
            }

            // read the collected pages of every node
            var records = (await AsyncEnumerableExtensions.SelectAllAsync(pagesByIterator, pair => ReadPagesWithToken(pair, token)))
              .SelectMany(x => x);

            // Union drops records equal, by the type's equality, to earlier read ones. The sorted
            // sequence then skips limit records and keeps at most pageSize.
            return GeneralNodeIteratorExtensions.Sort(readResults.SelectMany(x => x.Records).Union(records), sortParams)
              .Skip(limit)
              .Take(pageSize)
              .ToList();
        }
    }
}
