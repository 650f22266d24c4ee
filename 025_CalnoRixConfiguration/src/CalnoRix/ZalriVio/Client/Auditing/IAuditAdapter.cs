/*
 * Contracts for auditing configuration. Elements expose identity, type, path and name strings. The
 * audit service checks a check-in request against its pending changes and configuration map,
 * records the check-in response, and audits an untyped object asynchronously.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Auditing
{
	public interface IConfigurationAuditElement
	{
		string ObjectGuid { get; }
		string Type { get; }
		string ObjectPath { get; }
		string sName { get; }
		string ObjectType { get; }
	}

	/// <summary>
	/// Adds SubType to the base element, so consumers can test for this interface when they need
	/// subtype detail.
	/// </summary>
	public interface IConfigurationAuditElementWithType : IConfigurationAuditElement
	{
		string SubType { get; }
	}

	public interface IPublicConfigurationAudit
	{
		bool AuditConfigurationRequest(CalnoRix.Configuration.ApplicationPendingChangesInfo updates, CalnoRix.Configuration.ConfigurationMap map, CalnoRix.Configuration.ConfigurationCheckInRequest request, string activityName = "");

		void AuditConfigurationResponse(CalnoRix.Configuration.ConfigurationCheckInResponse reponse, CalnoRix.Configuration.ConfigurationCheckInRequest request);

		System.Threading.Tasks.Task<bool> AuditSba(object sba);
	}
}
