/*
 * Serves requests to open an outbound connection for an extension. The request's extension id,
 * source monitor full name and agent computer id go to the connection provider, and the connection
 * id it returns is wrapped in the response.
 */
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.OutboundExtensions;
using CalnoRix.ZalriVio.Client.AgentsManagement.OutboundExtensions.Contracts;

namespace A;

internal class OutboundExtensionService : IOutboundExtensionService
{
    private readonly IAgentConnectionProvider agentConnectionProvider;

    public OutboundExtensionService(IAgentConnectionProvider agentConnectionProvider)
    {
        this.agentConnectionProvider = agentConnectionProvider ?? throw new System.ArgumentNullException("agentConnectionProvider");
    }

    public async Task<EstablishOutboundConnectionForExtensionResponse> EstablishOutboundConnectionForExtension(EstablishOutboundConnectionForExtensionRequest request)
    {
        try
        {
            return new EstablishOutboundConnectionForExtensionResponse
            {
                ConnectionId = await agentConnectionProvider.ConnectOutboundExtension(request.ExtensionId, request.SourceMonitorFullName, request.AgentComputerId)
            };
        }
        catch (System.Exception exception)
        {
            // Any failure, including one from the awaited provider call, is rethrown as
            // FaultException<ExceptionDetail>, so the caller receives it as a service fault
            // carrying the exception details.
            throw new FaultException<ExceptionDetail>(new ExceptionDetail(exception));
        }
    }
}
