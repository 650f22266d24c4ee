/*
 * Aggregates one virtual center's monitor data as deserialised by Newtonsoft.Json: its id and
 * name, lists of VCMonitorConnectionServerV2, VCMonitorDatastore and VCMonitorHostV2 entries, a
 * VCMonitorDetails object and a count of pools and farms. Nothing here computes or checks values;
 * each property only exposes its field.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
namespace HorizonRestProvider.HorizonObjectsData
{
	public class VirtualCenterMonitorInfoV3
	{
		private string id;

		private string name;

		/// <summary>
		/// This and the other two lists are null, not empty, when their keys are absent, so iterate
		/// only after a null check.
		/// </summary>
		private List<VCMonitorConnectionServerV2> connectionServers;

		private List<VCMonitorDatastore> datastores;

		/// <summary>
		/// A reported count taken as sent, not derived from any list in this object; an absent key
		/// leaves 0.
		/// </summary>
		private int desktopPoolsAndFarmsCount;

		/// <summary>
		/// Null when the details key is missing.
		/// </summary>
		private VCMonitorDetails details;

		private List<VCMonitorHostV2> hostsV2;

		[JsonProperty("id")]
		public string Id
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

		[JsonProperty("name")]
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		[JsonProperty("connection_servers")]
		public List<VCMonitorConnectionServerV2> ConnectionServers
		{
			get
			{
				return this.connectionServers;
			}
			set
			{
				this.connectionServers = value;
			}
		}

		[JsonProperty("datastores")]
		public List<VCMonitorDatastore> Datastores
		{
			get
			{
				return this.datastores;
			}
			set
			{
				this.datastores = value;
			}
		}

		[JsonProperty("desktop_pools_and_farms_count")]
		public int DesktopPoolsAndFarmsCount
		{
			get
			{
				return this.desktopPoolsAndFarmsCount;
			}
			set
			{
				this.desktopPoolsAndFarmsCount = value;
			}
		}

		[JsonProperty("details")]
		public VCMonitorDetails Details
		{
			get
			{
				return this.details;
			}
			set
			{
				this.details = value;
			}
		}

		[JsonProperty("hosts_v2")]
		public List<VCMonitorHostV2> HostsV2
		{
			get
			{
				return this.hostsV2;
			}
			set
			{
				this.hostsV2 = value;
			}
		}
	}
}
