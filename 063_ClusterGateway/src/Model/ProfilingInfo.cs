namespace ClusterGateway.Model;

/// <summary>
/// What one partition did for a query; Error holds the message when it failed.
/// </summary>
public class ProfilingInfo
{
    public string NodeId { get; set; }
    public double RelativeStartAt { get; set; }
    public double GetPermissionsTime { get; set; }
    public double FilterPermissionsTime { get; set; }
    public double ScannDBTime { get; set; }
    public double SortAndFilterTime { get; set; }
    public double PagingTime { get; set; }
    public int ScannedItems { get; set; }
    public int TotalMatches { get; set; }
    public double ServerProcessing { get; set; }
    public string Error { get; set; }
    public double RoundTrip { get; set; }
}
