/*
 * Extends the query format reader with the per-query settings continual queries need: lifetime,
 * retry timeout, driver id, partition id and whether to log.
 */
using System;
using ClusterGateway.Format;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    public interface IContinualQueryFormatReader<TQuery> : IQueryFormatReader<TQuery>
    {
        TimeSpan GetQueryTtl(TQuery queryParams);
        TimeSpan GetRetryTimeout(TQuery query);
        string GetDriverId(TQuery query);
        bool ShouldReport2Log(TQuery query);
        string GetPartitionId(TQuery query);
    }
}
