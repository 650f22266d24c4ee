/*
 * Maps one session object from JSON onto flat properties through Newtonsoft.Json, each property
 * reading and writing its own private field with no checks. Scalars are non-nullable long and
 * bool, so a key missing from the payload leaves 0 or false, which cannot be told apart from a 0
 * or false that was actually sent. The nested ClientData and SecurityGatewayData objects stay null
 * when their keys are absent. The class derives from RestObject and supplies its Id.
 */
using Newtonsoft.Json;
using ZalriVio.Horizon.API.Rest;
namespace HorizonRestProvider.HorizonObjectsData
{
	public class GlobalSessionData : RestObject
	{
		private string id;

		private string sessionType;

		private string sessionState;

		/// <summary>
		/// Non-nullable, so a payload without start_time gives StartTime == 0; SessionInfo maps the
		/// same key to long? and reports that case as null instead.
		/// </summary>
		private long startTime;

		private long disconnectedTime;

		/// <summary>
		/// Stays 0 when last_session_duration_ms is absent, the same value as a duration reported
		/// as zero.
		/// </summary>
		private long lastSessionDurationMs;

		/// <summary>
		/// An absent resourced_remotely or unauthenticated key deserialises as false,
		/// indistinguishable from an explicit false.
		/// </summary>
		private bool resourcedRemotely;

		private bool unauthenticated;

		private string userId;

		private string brokerUserId;

		private string siteId;

		private string podId;

		private string desktopPoolId;

		private string machineId;

		private string localAccessGroupId;

		private string agentVersion;

		/// <summary>
		/// The three desktop_pool_or_farm_* keys are independent strings; nothing here ties them
		/// together or checks their values.
		/// </summary>
		private string desktopPoolOrFarmName;

		private string desktopPoolOrFarmType;

		private string desktopPoolOrFarmSource;

		private string machineOrRdsServerDnsName;

		private bool foreverSession;

		/// <summary>
		/// Null when client_data is absent or JSON null, so reading ClientData.Address or any other
		/// member needs a null check first.
		/// </summary>
		private ClientData clientData;

		/// <summary>
		/// Same rule as clientData: null whenever security_gateway_data is missing.
		/// </summary>
		private SecurityGatewayData securityGatewayData;

		/// <summary>
		/// Overrides the Id member that RestObject declares virtual or abstract, so code holding a
		/// RestObject reads this session's id through it; the JSON key is id.
		/// </summary>
		[JsonProperty("id")]
		public override string Id
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}

		[JsonProperty("session_type")]
		public string SessionType
		{
			get
			{
				return this.sessionType;
			}
			set
			{
				this.sessionType = value;
			}
		}

		[JsonProperty("session_state")]
		public string SessionState
		{
			get
			{
				return this.sessionState;
			}
			set
			{
				this.sessionState = value;
			}
		}

		[JsonProperty("start_time")]
		public long StartTime
		{
			get
			{
				return this.startTime;
			}
			set
			{
				this.startTime = value;
			}
		}

		[JsonProperty("disconnected_time")]
		public long DisconnectedTime
		{
			get
			{
				return this.disconnectedTime;
			}
			set
			{
				this.disconnectedTime = value;
			}
		}

		[JsonProperty("last_session_duration_ms")]
		public long LastSessionDurationMs
		{
			get
			{
				return this.lastSessionDurationMs;
			}
			set
			{
				this.lastSessionDurationMs = value;
			}
		}

		[JsonProperty("resourced_remotely")]
		public bool ResourcedRemotely
		{
			get
			{
				return this.resourcedRemotely;
			}
			set
			{
				this.resourcedRemotely = value;
			}
		}

		[JsonProperty("unauthenticated")]
		public bool Unauthenticated
		{
			get
			{
				return this.unauthenticated;
			}
			set
			{
				this.unauthenticated = value;
			}
		}

		[JsonProperty("user_id")]
		public string UserId
		{
			get
			{
				return this.userId;
			}
			set
			{
				this.userId = value;
			}
		}

		[JsonProperty("broker_user_id")]
		public string BrokerUserId
		{
			get
			{
				return this.brokerUserId;
			}
			set
			{
				this.brokerUserId = value;
			}
		}

		[JsonProperty("site_id")]
		public string SiteId
		{
			get
			{
				return this.siteId;
			}
			set
			{
				this.siteId = value;
			}
		}

		[JsonProperty("pod_id")]
		public string PodId
		{
			get
			{
				return this.podId;
			}
			set
			{
				this.podId = value;
			}
		}

		[JsonProperty("desktop_pool_id")]
		public string DesktopPoolId
		{
			get
			{
				return this.desktopPoolId;
			}
			set
			{
				this.desktopPoolId = value;
			}
		}

		[JsonProperty("machine_id")]
		public string MachineId
		{
			get
			{
				return this.machineId;
			}
			set
			{
				this.machineId = value;
			}
		}

		[JsonProperty("local_access_group_id")]
		public string LocalAccessGroupId
		{
			get
			{
				return this.localAccessGroupId;
			}
			set
			{
				this.localAccessGroupId = value;
			}
		}

		[JsonProperty("agent_version")]
		public string AgentVersion
		{
			get
			{
				return this.agentVersion;
			}
			set
			{
				this.agentVersion = value;
			}
		}

		[JsonProperty("desktop_pool_or_farm_name")]
		public string DesktopPoolOrFarmName
		{
			get
			{
				return this.desktopPoolOrFarmName;
			}
			set
			{
				this.desktopPoolOrFarmName = value;
			}
		}

		[JsonProperty("desktop_pool_or_farm_type")]
		public string DesktopPoolOrFarmType
		{
			get
			{
				return this.desktopPoolOrFarmType;
			}
			set
			{
				this.desktopPoolOrFarmType = value;
			}
		}

		[JsonProperty("desktop_pool_or_farm_source")]
		public string DesktopPoolOrFarmSource
		{
			get
			{
				return this.desktopPoolOrFarmSource;
			}
			set
			{
				this.desktopPoolOrFarmSource = value;
			}
		}

		[JsonProperty("machine_or_rds_server_dns_name")]
		public string MachineOrRdsServerDnsName
		{
			get
			{
				return this.machineOrRdsServerDnsName;
			}
			set
			{
				this.machineOrRdsServerDnsName = value;
			}
		}

		[JsonProperty("forever_session")]
		public bool ForeverSession
		{
			get
			{
				return this.foreverSession;
			}
			set
			{
				this.foreverSession = value;
			}
		}

		[JsonProperty("client_data")]
		public ClientData ClientData
		{
			get
			{
				return this.clientData;
			}
			set
			{
				this.clientData = value;
			}
		}

		[JsonProperty("security_gateway_data")]
		public SecurityGatewayData SecurityGatewayData
		{
			get
			{
				return this.securityGatewayData;
			}
			set
			{
				this.securityGatewayData = value;
			}
		}
	}
}
