/*
 * Contract for three cancellable asynchronous reports: connecting agents, connected and
 * disconnecting agents, and agent errors.
 */
using System.Threading;
using System.Threading.Tasks;

namespace A
{
    internal interface IAgentsStateReporter
    {
        Task ReportConnectingAgentsAsync(CancellationToken cancellationToken);

        Task ReportConnectedAndDisconnectingAgentsAsync(CancellationToken cancellationToken);

        Task ReportAgentErrorsAsync(CancellationToken cancellationToken);
    }
}
