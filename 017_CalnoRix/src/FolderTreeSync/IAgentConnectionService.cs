/*
 * Contract for agent connections keyed by a connection id: register a callback, connect or
 * reconnect a computer in a domain, run a command for a string result, and set a heartbeat
 * interval.
 */
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Data;

namespace FolderTreeSync
{
    internal interface IAgentConnectionService
    {
        Task RegisterAgentCallback(string connectionId, IAgentCallback callback);

        Task<ConnectComputerResult> ConnectComputer(string computerName, string connectionId, string domain);

        Task<string> ExecuteCommand(string command, string connectionId, string domain);

        /// <summary>
        /// Takes domain before connectionId, the reverse of ConnectComputer's order, so check
        /// argument order at call sites.
        /// </summary>
        Task<ConnectComputerResult> ReconnectComputer(string domain, string connectionId);

        void SetHeartbeatInterval(float interval);
    }
}
