/*
 * Picks which field a partition query sorts by.
 */
using System.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace paClient.ClusterMonitor.Client
{
    internal static class QueryParamsExtensions
    {
        public static string ExtractSortField(this QueryParams queryParams)
        {
            QuerySortParams[] sort = queryParams.Sort;
            // Uses the first sort entry's field. Falls back to objectId when Sort is null or
            // empty, or when that field name is null.
            return ((sort != null) ? sort.FirstOrDefault<QuerySortParams>() : null)?.FieldName ?? "objectId";
        }
    }
}
