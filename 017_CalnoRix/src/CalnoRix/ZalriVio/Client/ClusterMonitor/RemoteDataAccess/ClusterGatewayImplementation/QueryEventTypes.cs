/*
 * Names the events of a continual query's lifecycle as string constants, from starting and setting
 * up each node, through periodic runs and result updates and reads, to stopping and closing.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation
{
    /// <summary>
    /// Each value comes from nameof, so it equals the member's own name. Renaming a constant
    /// changes the string it carries, and anything that matches on the old text stops matching.
    /// </summary>
    public static class QueryEventTypes
    {
        public const string QueryStarted = nameof(QueryStarted);
        public const string QueryStopped = nameof(QueryStopped);
        public const string InitQueryOnNode = nameof(InitQueryOnNode);
        public const string RunQueryPeriodicallyAsync = nameof(RunQueryPeriodicallyAsync);
        public const string UpdateResult = nameof(UpdateResult);
        public const string GetResult = nameof(GetResult);
        public const string StopRunningQuery = nameof(StopRunningQuery);
        public const string NodeAdded = nameof(NodeAdded);
        public const string NodeRemoved = nameof(NodeRemoved);
        public const string NodeInitSucceeded = nameof(NodeInitSucceeded);
        public const string NodeInitFailed = nameof(NodeInitFailed);
        public const string QueryData = nameof(QueryData);
        public const string GetResultFromDriver = nameof(GetResultFromDriver);
        public const string QueryNotFound = nameof(QueryNotFound);
        public const string StartCollectResultsAsync = nameof(StartCollectResultsAsync);
        public const string CloseContinualQueryRunner = nameof(CloseContinualQueryRunner);
        public const string StopQuery = nameof(StopQuery);
    }
}
