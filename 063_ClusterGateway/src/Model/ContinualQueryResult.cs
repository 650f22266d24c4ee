using System.Collections.Generic;

namespace ClusterGateway.Model;

public class ContinualQueryResult : IContinualQueryResult
{
    public double Percentage { get; set; }

    public IReadOnlyCollection<string> QueryTokens { get; set; }
}
