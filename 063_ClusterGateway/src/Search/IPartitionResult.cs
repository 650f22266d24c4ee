using System.Collections.Generic;

namespace ClusterGateway.Search;

/// <summary>
/// A partition's answer as the result cache keeps it.
/// </summary>
public interface IPartitionResult<TRecord>
{
    string PartitionId { get; }

    /// <summary>
    /// Total records the partition matched, in all its pages.
    /// </summary>
    int Count { get; }

    IEnumerable<TRecord> ReadBufferedData(bool isSubDriver);
}
