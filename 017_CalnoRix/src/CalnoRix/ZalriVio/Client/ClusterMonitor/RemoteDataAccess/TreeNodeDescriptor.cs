/*
 * Holds one tree node id; Json.NET leaves the property out when null.
 */
using Newtonsoft.Json;


namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
	public class TreeNodeDescriptor
	{
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string treeNodeId { get; set; }
	}
}
