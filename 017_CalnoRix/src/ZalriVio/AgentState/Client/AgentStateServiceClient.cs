using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.AgentState.Contracts;
using ZalriVio.Client.Base;

namespace ZalriVio.AgentState.Client
{
    /// <summary>
    /// The agent-state service's protobuf client: each call posts its request to the service's
    /// method of the same name.
    /// </summary>
    public class AgentStateServiceClient : BaseProtobufClient, IAgentStateServiceClient
    {
        public AgentStateServiceClient(Uri serviceUrl, IWebProxy proxy)
            : base(serviceUrl, proxy)
        {
        }

        public Task UpdateAgentsState(UpdateAgentsStateRequest request, Guid correlationId, CancellationToken cancellationToken)
        {
            return SendApiCallAsync(request, "agents/state/update", null, correlationId, cancellationToken);
        }

        public Task ReportAgentErrors(ReportAgentErrorsRequest request, Guid correlationId, CancellationToken cancellationToken)
        {
            return SendApiCallAsync(request, "agents/errors/report", null, correlationId, cancellationToken);
        }
    }
}
