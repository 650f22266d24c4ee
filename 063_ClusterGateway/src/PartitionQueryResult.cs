/*
 * Abstract result of querying one partition: callers read its page descriptors, records and
 * performance stats, an optional data file path, and, through a try-style method, why the data is
 * empty.
 */
using ClusterGateway.Errors;
using ClusterGateway.Model;
using ClusterGateway.Pages;

using System.Collections.Generic;

namespace ClusterGateway;

public abstract class PartitionQueryResult<TRecord> : QueryResult<TRecord>
{
    /// <summary>
    /// The path to the data file
    /// </summary>
    public string DataFilePath { get; set; }

    public abstract IEnumerable<IPageInfo> ReadPages();

    public abstract IEnumerable<TRecord> ReadData();

    public abstract IEnumerable<IPartitionQueryPerfStats> ReadStats();

    public abstract bool HasDataEmptyReason(out QueryDataEmptyReason reason);
}
