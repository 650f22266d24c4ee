/*
 * Holds one datastore entry listed in VirtualCenterMonitorInfoV3.Datastores, with its name, path
 * and url split off into a nested VCMonitorDatastoreDetails.
 */
using Newtonsoft.Json;
namespace HorizonRestProvider.HorizonObjectsData
{
	public class VCMonitorDatastore
	{
		/// <summary>
		/// An int, so an absent free_space_mb reads as 0, the same as a reported 0.
		/// </summary>
		private int freeSpaceMb;

		private string status;

		private string type;

		/// <summary>
		/// Null when details is absent.
		/// </summary>
		private VCMonitorDatastoreDetails details;

		[JsonProperty("free_space_mb")]
		public int FreeSpaceMb
		{
			get
			{
				return this.freeSpaceMb;
			}
			set
			{
				this.freeSpaceMb = value;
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

		[JsonProperty("details")]
		public VCMonitorDatastoreDetails Details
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
	}
}
