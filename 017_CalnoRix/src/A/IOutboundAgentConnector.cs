/*
 * Declares outbound agent connection operations: registering a callback per computer name,
 * reserving a connection with a token, which returns a string, connecting a computer by name and
 * address with or without a reservation id, and setting a float version.
 */
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Data;
using System.Threading.Tasks;

namespace A
{
	internal interface IOutboundAgentConnector
	{
		Task RegisterCallbackAsync(string computerName, IAgentCallback callback);

		Task<ConnectComputerResult> ConnectComputerAsync(string computerName, string address, string reservationId);

		Task<string> ReserveConnectionAsync(string computerName, string address, string token);

		Task<ConnectComputerResult> ConnectComputerAsync(string computerName, string address);

		void SetVersion(float version);
	}
}
