/*
 * Carries a topology overview query for a user-authenticated request. It has fields for a
 * structured body of options, focus and object technology, and for a raw requestJson string.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
	using Newtonsoft.Json;

	public class TopologyOverviewJsonRequest : UserAuthJsonRequest
	{
		/// <summary>
		/// Null members are omitted from the JSON, so an unset field sends no key.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public TopologyOverviewJsonRequestBody body { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string requestJson { get; set; }
	}

	public class TopologyOverviewJsonRequestBody
	{
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public QueryJsonOptions options { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string focus { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string objectTechnology { get; set; }
	}
}
