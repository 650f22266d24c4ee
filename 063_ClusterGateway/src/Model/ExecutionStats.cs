namespace ClusterGateway.Model;

/// <summary>
/// Milliseconds spent in each step of a query, and the number of partitions asked.
/// </summary>
public class ExecutionStats
{
    public double DriverTime { get; set; }
    public double Channels { get; set; }
    public double SearchIni { get; set; }
    public double SearchIniNodeAvg { get; set; }
    public double SearchIniNodeMax { get; set; }
    public double Seek { get; set; }
    public double Collect { get; set; }
    public int Nodes { get; set; }
}
