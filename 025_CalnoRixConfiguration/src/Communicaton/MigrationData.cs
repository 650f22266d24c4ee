using System.Collections.Generic;
using ZalriVio.Configuration.Contracts;

namespace CalnoRix.Configuration.Communicaton
{
	/// <summary>
	/// What an upgrade moves from the old configuration into the configuration service, and how
	/// the store reaches that service. It travels as JSON in ConfigurationUpgradeRequest.ImportData.
	/// </summary>
	public class MigrationData
	{
		public List<ModuleForImport> ModulesForImport { get; set; }

		public string JwtToken { get; set; }

		public string ConfigCoreServiceUrl { get; set; }
	}
}
