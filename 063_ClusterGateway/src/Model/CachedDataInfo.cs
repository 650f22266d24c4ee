namespace ClusterGateway.Model;

/// <summary>
/// Partitions whose records came from the result cache instead of a live answer.
/// </summary>
public class CachedDataInfo
{
    public string[] CachedNodes { get; set; }
    public int MaxAgeInSeconds { get; set; }
}
