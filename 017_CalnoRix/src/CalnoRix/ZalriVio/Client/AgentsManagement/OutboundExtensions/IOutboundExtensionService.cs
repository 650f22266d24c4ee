/*
 * WCF contract with one asynchronous operation that takes a request to set up an outbound
 * connection for an extension and returns its response. It carries no ProtoBehavior attribute, so
 * default WCF serialization applies.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.OutboundExtensions.Contracts;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.OutboundExtensions
{
    [ServiceContract]
    public interface IOutboundExtensionService
    {
        [OperationContract]
        Task<EstablishOutboundConnectionForExtensionResponse> EstablishOutboundConnectionForExtension(EstablishOutboundConnectionForExtensionRequest request);
    }
}
