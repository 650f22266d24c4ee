using System.Collections.Generic;

namespace ClusterGateway.Model;

/// <summary>
/// Progress of a continual query and the tokens to read its further results with.
/// </summary>
public interface IContinualQueryResult
{
    double Percentage { get; set; }

    IReadOnlyCollection<string> QueryTokens { get; set; }
}
