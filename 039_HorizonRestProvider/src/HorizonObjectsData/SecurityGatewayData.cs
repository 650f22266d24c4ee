/*
 * Carries a session's gateway address, domain name and location as three JSON strings, nested
 * under security_gateway_data in GlobalSessionData and SessionInfo; each stays null when its key
 * is absent.
 */
using Newtonsoft.Json;
namespace HorizonRestProvider.HorizonObjectsData
{
	public class SecurityGatewayData
	{
		private string address;

		private string domainName;

		private string location;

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

		[JsonProperty("domain_name")]
		public string DomainName
		{
			get
			{
				return this.domainName;
			}
			set
			{
				this.domainName = value;
			}
		}

		[JsonProperty("location")]
		public string Location
		{
			get
			{
				return this.location;
			}
			set
			{
				this.location = value;
			}
		}
	}
}
