namespace ClusterGateway.Model;

/// <summary>
/// Set when the result was built without some partitions; MissingNodes names them.
/// </summary>
public class PartialDataWarning
{
    public int TotalNodes { get; set; }
    public int IncludedNodes { get; set; }
    public int Threshold { get; set; }
    /// <summary>
    /// Seconds waited for the missing partitions.
    /// </summary>
    public int Timeout { get; set; }
    public string[] MissingNodes { get; set; }
}
