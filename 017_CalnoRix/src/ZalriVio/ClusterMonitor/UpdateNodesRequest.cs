/*
 * Declares an empty request type that carries no data.
 */
namespace ZalriVio.ClusterMonitor
{
	public class UpdateNodesRequest
	{
	}
}
