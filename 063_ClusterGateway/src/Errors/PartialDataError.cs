namespace ClusterGateway.Errors;

/// <summary>
/// Set when more partitions failed than the acceptable data loss allows; the query is aborted.
/// </summary>
public class PartialDataError
{
    public PartialDataError() { }

    public PartialDataError(double acceptableThresholdCrossedPerc)
    {
        _acceptableThresholdCrossedPerc = acceptableThresholdCrossedPerc;
    }

    public int TotalNodes { get; set; }

    public int IncludedNodes { get; set; }

    /// <summary>
    /// Percentage of the partitions that did not answer.
    /// </summary>
    public double _acceptableThresholdCrossedPerc { get; set; }
}
