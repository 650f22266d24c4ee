/*
 * Request sent with user authentication whose body carries a single flag asking for writes to a
 * log.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
	public class SetPermissionToSplunkRequest : UserAuthJsonRequest
	{
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public SetPermissionToSplunkRequestBody body { get; set; }
	}

	public class SetPermissionToSplunkRequestBody
	{
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool writeToLog { get; set; }
	}
}
