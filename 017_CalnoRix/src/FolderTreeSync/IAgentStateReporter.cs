/*
 * Contract for sending agent state updates and agent error reports, both asynchronous and
 * cancellable through a CancellationToken.
 */
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.AgentState.Contracts;

namespace FolderTreeSync
{
    internal interface IAgentStateReporter
    {
        Task UpdateAgentsState(UpdateAgentsStateRequest request, CancellationToken cancellationToken);

        Task ReportAgentErrors(ReportAgentErrorsRequest request, CancellationToken cancellationToken);
    }
}
