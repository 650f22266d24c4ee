using System;

namespace ClusterGateway.Format;

/// <summary>
/// How long to wait for every partition, and what percentage of them may be missing before the
/// query is aborted.
/// </summary>
public class DataLossOptions
{
    public TimeSpan Timeout { get; set; }

    public int DataLossPerc { get; set; }
}
