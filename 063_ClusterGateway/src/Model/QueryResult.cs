using ClusterGateway.Errors;
using ClusterGateway.Pages;

namespace ClusterGateway.Model;

/// <summary>
/// The answer to a query: one page of records merged from the partitions, with totals, timings,
/// partial-data notes and errors.
/// </summary>
public class QueryResult<TRecord>
{
    public TRecord[] Data { get; set; }
    public int Total { get; set; }
    public int Returned { get; set; }
    /// <summary>
    /// Seconds relative to 1970-01-01 UTC.
    /// </summary>
    public int CurrentTime { get; set; }
    public bool Success { get; set; }
    public string Error { get; set; }
    public int ErrorCode { get; set; }
    public string RequestId { get; set; }
    public string OwnerDriverID { get; set; }
    public ExecutionStats Stats { get; set; }
    public PartialDataWarning PartialDataWarning { get; set; }
    public PartialDataError PartialDataError { get; set; }
    public CachedDataInfo CachedResultsInfo { get; set; }
    public ProfilingInfo[] ProfilingInfos { get; set; }
    /// <summary>
    /// Page descriptors, returned instead of records to a driver that merges them itself.
    /// </summary>
    public IPageInfo[] Pages { get; set; }
    public IContinualQueryResult ContinualQueryResult { get; set; }
}
