/*
 * Decides whether a query can run as a continual query by applying four checks in turn and
 * returning false at the first that fails. A query qualifies only when it carries continual query
 * options, its JSON options name no node, its schema is Main, and it asks for the first page.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace FolderTreeSync
{
    internal class ContinualQueryValidator
    {
        internal bool IsContinualQueryEligible(QueryParams queryParams, QueryJsonOptions jsonOptions)
        {
            if (queryParams.Options?.ContinualQueryOptions == null)
                return false;

            if (HasNodeId(jsonOptions))
                return false;

            if (!IsMainSchema(queryParams))
                return false;

            if (!IsFirstPage(queryParams))
                return false;

            return true;
        }

        private static bool IsFirstPage(QueryParams queryParams)
        {
            if (queryParams.Page == null)
                return true;

            return queryParams.Page.Offset == 0;
        }

        private static bool HasNodeId(QueryJsonOptions jsonOptions)
        {
            return !string.IsNullOrEmpty(jsonOptions.nodeId);
        }

        private static bool IsMainSchema(QueryParams queryParams)
        {
            // The third argument makes the match case-insensitive, so "main" or "MAIN" also
            // passes.
            return string.Compare(queryParams.Schema, "Main", true) == 0;
        }
    }
}
