/*
 * Contract for a broker client that registers agent callbacks, connects a computer with or without
 * a reservation id, fetches connection tokens and sets the agent version.
 */
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Data;

namespace A
{
    internal interface IAgentBrokerClient
    {
        Task RegisterCallbackAsync(string connectionId, IAgentCallback callback);

        Task<ConnectComputerResult> ConnectComputerAsync(string computerName, string connectionId, string reservationId);

        Task<string> GetConnectionTokenAsync(string computerName, string connectionId, string reservationId);

        Task<ConnectComputerResult> ConnectComputerAsync(string computerName, string connectionId);

        void SetAgentVersion(float version);
    }
}
