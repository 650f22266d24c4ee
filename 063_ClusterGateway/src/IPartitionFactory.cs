using System.Collections.Generic;

namespace ClusterGateway;

/// <summary>
/// Gives the partitions a query runs on, or one partition by its id.
/// </summary>
public interface IPartitionFactory<TQuery, TRecord>
{
    IPartitionQueryProvider<TQuery, TRecord> Connect(string partition, TQuery query);

    IEnumerable<IPartitionQueryProvider<TQuery, TRecord>> GetPartitionsForQuery(TQuery query);
}
