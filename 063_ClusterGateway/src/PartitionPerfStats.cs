namespace ClusterGateway;

public class PartitionPerfStats : IPartitionQueryPerfStats
{
    public string PartitionId { get; set; }
    public double Elapsed { get; set; }
    public double SortTime { get; set; }
    public int ScannedItems { get; set; }
    public double GetPermissionsTime { get; set; }
    public double FilterPermissionsTime { get; set; }
    public double ScannDBTime { get; set; }
    public double PagingTime { get; set; }
}
