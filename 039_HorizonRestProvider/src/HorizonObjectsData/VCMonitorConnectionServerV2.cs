/*
 * Describes one connection server entry of a virtual center monitor payload as deserialised by
 * Newtonsoft.Json, collected in VirtualCenterMonitorInfoV3.ConnectionServers. Each property is a
 * plain accessor over its field with no checks.
 */
using Newtonsoft.Json;
namespace HorizonRestProvider.HorizonObjectsData
{
	public class VCMonitorConnectionServerV2
	{
		private string id;

		/// <summary>
		/// Non-nullable, so an absent last_updated_timestamp reads as 0.
		/// </summary>
		private long lastUpdatedTimestamp;

		private string name;

		private string status;

		/// <summary>
		/// An absent thumbprint_accepted reads as false, the same as an explicit false.
		/// </summary>
		private bool thumbprintAccepted;

		/// <summary>
		/// Null when the certificate key is missing.
		/// </summary>
		private CertificateMonitorInfo certificate;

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

		[JsonProperty("last_updated_timestamp")]
		public long LastUpdatedTimestamp
		{
			get
			{
				return this.lastUpdatedTimestamp;
			}
			set
			{
				this.lastUpdatedTimestamp = value;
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

		[JsonProperty("status")]
		public string Status
		{
			get
			{
				return this.status;
			}
			set
			{
				this.status = value;
			}
		}

		[JsonProperty("thumbprint_accepted")]
		public bool ThumbprintAccepted
		{
			get
			{
				return this.thumbprintAccepted;
			}
			set
			{
				this.thumbprintAccepted = value;
			}
		}

		[JsonProperty("certificate")]
		public CertificateMonitorInfo Certificate
		{
			get
			{
				return this.certificate;
			}
			set
			{
				this.certificate = value;
			}
		}
	}
}
