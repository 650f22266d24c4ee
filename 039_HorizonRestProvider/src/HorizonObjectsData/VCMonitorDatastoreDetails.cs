/*
 * Carries the name, path and url strings of a datastore, nested under the details key of
 * VCMonitorDatastore; each stays null when its key is missing.
 */
using Newtonsoft.Json;
namespace HorizonRestProvider.HorizonObjectsData
{
	public class VCMonitorDatastoreDetails
	{
		private string name;

		private string path;

		private string url;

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

		[JsonProperty("path")]
		public string Path
		{
			get
			{
				return this.path;
			}
			set
			{
				this.path = value;
			}
		}

		[JsonProperty("url")]
		public string Url
		{
			get
			{
				return this.url;
			}
			set
			{
				this.url = value;
			}
		}
	}
}
