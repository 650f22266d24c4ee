/*
 * Extends the configuration service with calls that read the server and product versions. It can
 * also record an instance's current and desired revision with a timestamp and alias, and upgrade a
 * product's desired revision.
 */
using System;

namespace CalnoRix.Configuration.Communicaton
{
	public interface ILDSProvider : IConfigurationService
	{
		/// <summary>
		/// Same status query as the base contract, but it also returns the server version through
		/// the out parameter.
		/// </summary>
		PendingUpdatesStatus GetPendingUpdatesStatusWithServerVersion(ConfigurationRequest version, out ConfigurationVersionDescriptor serverVersion);
		ConfigurationVersionDescriptor GetServerVersion(ConfigurationVersionDescriptor version);
		ConfigurationVersionDescriptor GetProductVersion(ConfigurationVersionDescriptor version);
		void UpdateInstanceRevision(ConfigurationVersionDescriptor version, int currentRevision, int? desiredRevision, DateTime timestamp, string dbAlias);
		bool UpgradeDesiredRevision(string productKey, int desiredRevision);
		TimeSpan TimeskewTollarance { get; set; }
	}
}
