namespace ClusterGateway;

/// <summary>
/// Timings and counts one partition reports for a query.
/// </summary>
public interface IPartitionQueryPerfStats
{
    string PartitionId { get; }
    double Elapsed { get; }
    double SortTime { get; }
    int ScannedItems { get; }
    double GetPermissionsTime { get; }
    double FilterPermissionsTime { get; }
    double ScannDBTime { get; }
    double PagingTime { get; }
}
