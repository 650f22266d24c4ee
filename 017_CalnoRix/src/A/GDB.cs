/*
 * Declares an asynchronous contract keyed by computer name. Two methods yield a
 * ConnectComputerResult from a connection key, one of them also taking a configuration version.
 * One method returns a configuration version and one takes an IAgentCallback. A synchronous method
 * takes a float timeout.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Data;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;

namespace A
{
	/// <summary>
	/// Interface for OnDemand services that refer to various OnDemand connectors.
	/// </summary>
	internal interface GDB
	{
		Task<ConnectComputerResult> H(string computerName, string connectionKey);

		Task<CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Data.ConnectComputerResult> J(string computerName, string connectionKey, string configurationVersion);

		Task<string /*configuration version*/> S(string computerName, string connectionKey, string configuration);

		Task Q(string computerName, CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.IAgentCallback callback);

		void G(float timeout);
	}
}
