/*
 * Holds api_version, build and version of a virtual center as plain strings nested under details
 * in VirtualCenterMonitorInfoV3, so no version parsing or comparison happens here.
 */
using Newtonsoft.Json;
namespace HorizonRestProvider.HorizonObjectsData
{
	public class VCMonitorDetails
	{
		private string apiVersion;

		private string build;

		private string version;

		[JsonProperty("api_version")]
		public string ApiVersion
		{
			get
			{
				return this.apiVersion;
			}
			set
			{
				this.apiVersion = value;
			}
		}

		[JsonProperty("build")]
		public string Build
		{
			get
			{
				return this.build;
			}
			set
			{
				this.build = value;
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
