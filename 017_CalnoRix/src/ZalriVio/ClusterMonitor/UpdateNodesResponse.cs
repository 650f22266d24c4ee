/*
 * Declares an empty response type that carries no data.
 */
namespace ZalriVio.ClusterMonitor
{
	public class UpdateNodesResponse
	{
	}
}
