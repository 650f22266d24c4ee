/*
 * Property names written into records to mark which node or partition they came from.
 */
namespace ClusterGateway.Search;

internal static class Constants
{
    public static string NodeIdPropertyName => "nodeId";

    public static string PartitionIdPropertyName => "partitionId";
}
