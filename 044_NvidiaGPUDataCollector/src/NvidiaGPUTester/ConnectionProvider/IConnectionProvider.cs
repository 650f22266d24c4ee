using NvidiaGPUDataCollector.Queries;
using System.Threading.Tasks;

namespace NvidiaGPUTester.ConnectionProvider
{
    /// <summary>
    /// Interface for connection providers that can connect to a server, disconnect, and execute commands.
    /// </summary>
    public interface IConnectionProvider
    {
        /// <summary>
        /// Reports the last known state, not a live check of the connection.
        /// </summary>
        bool IsConnected { get; }
        /// <summary>
        /// Failures come back in the response rather than as exceptions.
        /// </summary>
        Task<ConnectionProviderResponse> Connect();
        Task<ConnectionProviderResponse> Disconnect();
        /// <summary>
        /// The command must be called after a successful Connect. Otherwise it returns a failed
        /// response without running anything.
        /// </summary>
        Task<ConnectionProviderResponse> ExecuteCommand(INvidiaSmiQueryHandler commandHandler);
    }
}
