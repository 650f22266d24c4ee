/*
 * Builds one page of query results from several node iterators: it sums their limits, reads all
 * iterators concurrently, sorts the merged records, takes a page counted back from the end of that
 * sorted array, and stores it on the query before returning the query's response object.
 */
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators;
using CalnoRix.ZalriVio.Schema;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public partial class ClusterQueryProvider : ClusterDataProvider
    {
        private async Task<QueryJsonResponse> QueryWithoutDeserialize(QueryNodeIterator[] nodeIterators, QueryResponse query, int skip, QuerySortParams querySort, int pageSize, CancellationToken token)
        {
            var total = nodeIterators.Sum(x => x.Limit);
            var response = query.Response;

            // When skip reaches the combined limit, no iterator is read and the dataset is set
            // empty.
            if (skip >= total)
            {
                query.Dataset = new ZalriVioRecordData[0];
                return response;
            }
            
            var additionalData = total - skip;

            var results = await AsyncEnumerableExtensions.SelectAllAsync(nodeIterators, x => x.Read(token));
            var data = results.ToArray().SelectMany(x => x.ToArray()).Sort(querySort).ToArray();
            // The page starts additionalData items before the end: with total 30, skip 10 and 25
            // records read, it skips 5 and then takes pageSize.
            var datasets = data.Skip(data.Length - additionalData).Take(pageSize).ToList();

            // Returned is the actual page length, which can be below pageSize.
            response.Returned = datasets.Count;
            query.Dataset = datasets;

            return response;
        }
    }
}
