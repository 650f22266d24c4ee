using System;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.AgentState.Contracts;

namespace ZalriVio.AgentState.Client
{
    /// <summary>
    /// The cloud agent-state service as a monitor calls it: it reports the states of its agents
    /// and the errors they raised. A failed call throws BaseProtobufClientException.
    /// </summary>
    public interface IAgentStateServiceClient
    {
        Task UpdateAgentsState(UpdateAgentsStateRequest request, Guid correlationId, CancellationToken cancellationToken);

        Task ReportAgentErrors(ReportAgentErrorsRequest request, Guid correlationId, CancellationToken cancellationToken);
    }
}
