/*
 * Maps a session object from JSON through Newtonsoft.Json like GlobalSessionData, but with
 * nullable scalars (bool?, int?, long?), so a key absent from the payload yields null rather than
 * 0 or false and callers must test HasValue before use. It also derives from RestObject by
 * overriding Id, and carries keys GlobalSessionData lacks, such as application_names, farm_id,
 * guid, idle_duration, rds_server_id, session_protocol and brokered_remotely. Every property
 * except InternalSessionId is a plain accessor over a private field, with no validation.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using ZalriVio.Horizon.API.Rest;
namespace HorizonRestProvider.HorizonObjectsData
{
	public class SessionInfo : RestObject
	{
		private string accessGroupId;

		private string agentVersion;

		/// <summary>
		/// Left null, not an empty list, when application_names is absent, so check for null before
		/// iterating or counting.
		/// </summary>
		private List<string> applicationNames;

		private string brokerUserId;

		/// <summary>
		/// Null when brokered_remotely is absent; only true and false come from the payload itself.
		/// </summary>
		private bool? brokeredRemotely;

		/// <summary>
		/// Null when client_data is missing; the nested ClientData is the same type
		/// GlobalSessionData uses.
		/// </summary>
		private ClientData clientData;

		private string desktopPoolId;

		/// <summary>
		/// A payload without disconnected_time gives DisconnectedTime.HasValue == false, where
		/// GlobalSessionData would give 0 for the same JSON.
		/// </summary>
		private long? disconnectedTime;

		private string farmId;

		/// <summary>
		/// Kept as a string, so no format check happens on deserialisation; it is separate from id
		/// and internal_session_id.
		/// </summary>
		private string guid;

		private string id;

		/// <summary>
		/// Held as int?, narrower than the long? time fields beside it, so a value beyond int range
		/// cannot be stored here.
		/// </summary>
		private int? idleDuration;

		private long? lastSessionDurationMs;

		private string machineId;

		private string rdsServerId;

		private bool? resourcedRemotely;

		/// <summary>
		/// Null when security_gateway_data is missing, so dereference only after a null check.
		/// </summary>
		private SecurityGatewayData securityGatewayData;

		private string sessionProtocol;

		private string sessionState;

		private string sessionType;

		private long? startTime;

		private bool? unauthenticated;

		private string userId;

		[JsonProperty("access_group_id")]
		public string AccessGroupId
		{
			get
			{
				return this.accessGroupId;
			}
			set
			{
				this.accessGroupId = value;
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

		[JsonProperty("application_names")]
		public List<string> ApplicationNames
		{
			get
			{
				return this.applicationNames;
			}
			set
			{
				this.applicationNames = value;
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

		[JsonProperty("brokered_remotely")]
		public bool? BrokeredRemotely
		{
			get
			{
				return this.brokeredRemotely;
			}
			set
			{
				this.brokeredRemotely = value;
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

		[JsonProperty("disconnected_time")]
		public long? DisconnectedTime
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

		[JsonProperty("farm_id")]
		public string FarmId
		{
			get
			{
				return this.farmId;
			}
			set
			{
				this.farmId = value;
			}
		}

		[JsonProperty("guid")]
		public string Guid
		{
			get
			{
				return this.guid;
			}
			set
			{
				this.guid = value;
			}
		}

		/// <summary>
		/// Satisfies the Id member of RestObject and maps to the JSON key id, stored exactly as it
		/// arrives.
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

		/// <summary>
		/// Encoded id that carries the Windows session id and the machine guid.
		/// </summary>
		[JsonProperty("internal_session_id")]
		public string InternalSessionId { get; set; }

		[JsonProperty("idle_duration")]
		public int? IdleDuration
		{
			get
			{
				return this.idleDuration;
			}
			set
			{
				this.idleDuration = value;
			}
		}

		[JsonProperty("last_session_duration_ms")]
		public long? LastSessionDurationMs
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

		[JsonProperty("rds_server_id")]
		public string RdsServerId
		{
			get
			{
				return this.rdsServerId;
			}
			set
			{
				this.rdsServerId = value;
			}
		}

		[JsonProperty("resourced_remotely")]
		public bool? ResourcedRemotely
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

		[JsonProperty("session_protocol")]
		public string SessionProtocol
		{
			get
			{
				return this.sessionProtocol;
			}
			set
			{
				this.sessionProtocol = value;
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

		[JsonProperty("start_time")]
		public long? StartTime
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

		[JsonProperty("unauthenticated")]
		public bool? Unauthenticated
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
	}
}
