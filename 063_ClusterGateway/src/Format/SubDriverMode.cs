namespace ClusterGateway.Format;

/// <summary>
/// How a driver takes part in a query: on its own, as a sub driver giving only page descriptors,
/// or as the client that merges the sub drivers' pages.
/// </summary>
public enum SubDriverMode
{
    None,
    NonSubDriver,
    SubDriverQuery,
    SubDriverQuerySingleNode,
    Client,
    ClientPagingAlways
}
