using System;
using System.Collections.Generic;

namespace ClusterGateway.ResultCache;

public class PageResultEntry<TRecord>
{
    public string PartitionId { get; set; }

    public DateTime UpdatedUtc { get; set; }

    public IEnumerable<TRecord> Data { get; set; }

    /// <summary>
    /// Total record count of the partition's result, not the length of Data.
    /// </summary>
    public int Count { get; set; }
}
