/*
 * Holds the client details of a session as deserialised by Newtonsoft.Json, nested under the
 * client_data key of both GlobalSessionData and SessionInfo.
 */
using Newtonsoft.Json;
namespace HorizonRestProvider.HorizonObjectsData
{
	public class ClientData
	{
		private string address;

		private string locationId;

		private string name;

		private string type;

		private string version;

		[JsonProperty("address")]
		public string Address
		{
			get
			{
				return this.address;
			}
			set
			{
				this.address = value;
			}
		}

		/// <summary>
		/// The attribute, not the property name, fixes the JSON key location_id, so renaming
		/// LocationId keeps the mapping while editing the string breaks it.
		/// </summary>
		[JsonProperty("location_id")]
		public string LocationId
		{
			get
			{
				return this.locationId;
			}
			set
			{
				this.locationId = value;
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

		[JsonProperty("type")]
		public string Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}

		[JsonProperty("version")]
		public string Version
		{
			get
			{
				return this.version;
			}
			set
			{
				this.version = value;
			}
		}
	}
}
