/*
 * Credential validation contracts: the request carries a monitor ID, a keys ID and encrypted data,
 * and the response wraps a result giving validity, a JWT login string and optional directory user
 * info.
 */
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.ClusterMonitor.UserMembership;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
	public class ValidateCredentialsInfo
	{
		[JsonProperty(PropertyName = "isValid")]
		public bool IsValid { get; set; }
		[JsonProperty(PropertyName = "jwtLoginInfo")]
		public string JwtLoginInfo { get; set; }
		/// <summary>
		/// Camel-case naming turns ADInfo into the key adInfo, and the key is left out when the
		/// value is null.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore, NamingStrategyType = typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
		public UserPrincipleInfo ADInfo { get; set; }
	}

	public class ValidateCredentialsRequest : BaseJsonRequest
	{
		[JsonProperty(PropertyName = "monitorId")]
		public string MonitorId { get; set; }
		[JsonProperty(PropertyName = "keysId")]
		public string KeysId { get; set; }
		[JsonProperty(PropertyName = "encryptedData")]
		public string EncryptedData { get; set; }
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore, NamingStrategyType = typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
		public UserPrincipleInfo ADInfo { get; set; }
	}

	public class ValidateCredentialsResponse : BaseResponse
	{
		[JsonProperty(PropertyName = "data")]
		public ValidateCredentialsInfo ValidateCredentialsInfo { get; set; }
		/// <summary>
		/// With no attribute, this key is read and written under its exact property name,
		/// requestId.
		/// </summary>
		public string requestId { get; set; }
	}
}
