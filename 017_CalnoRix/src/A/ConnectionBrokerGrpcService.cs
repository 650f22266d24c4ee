/*
 * Serves the broker RPCs that let a computer agent get a monitor connection and report failures
 * with one. Each call takes the agent id from the call context, converts proto inputs to domain
 * models, and delegates to BrokerManager. Known broker exceptions become RpcExceptions that carry
 * a specific OutboundConnectionError code. Any other exception gets the generic conversion.
 */
using System;
using System.Linq;
using ZalriVio.Communication.Grpc.v1;
using Grpc.Core;
using Google.Protobuf.WellKnownTypes;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions;

namespace A
{
    internal class ConnectionBrokerGrpcService : ConnectionBrokerService.ConnectionBrokerServiceBase
    {
        /// <summary>
        /// Required collaborator; the constructor rejects null.
        /// </summary>
        private readonly BrokerManager _brokerManager;

        public ConnectionBrokerGrpcService(BrokerManager brokerManager)
        {
            _brokerManager = brokerManager ?? throw new ArgumentNullException(nameof(brokerManager));
        }

        /// <summary>
        /// Asks the broker for a connection while excluding the monitors the agent lists as ones to
        /// avoid. It returns the chosen monitor endpoint and a reservation id.
        /// </summary>
        public override Task<AllocateConnectionResponse> AllocateConnectionForComputerAgent(
            AllocateConnectionRequest request, ServerCallContext context)
        {
            try
            {
                // The agent id comes from GetComputerAgentId, not from a request field.
                var computerAgentId = context.GetComputerAgentId();
                // The avoid list is built into a concrete list before the broker call, so the
                // broker gets a fully converted collection. An empty request list gives an empty
                // exclusion list.
                var monitorsToAvoid = request.MonitorsToAvoid.Select(m => m.FromGrpcModel()).ToList();

                var monitorConnectionData = _brokerManager.AllocateConnectionForComputerAgent(computerAgentId, monitorsToAvoid);

                return Task.FromResult(new AllocateConnectionResponse
                {
                    AllocatedConnectionInfo = new AllocatedConnectionInfo
                    {
                        MonitorEndpoint = monitorConnectionData.MonitorEndpoint.ToGrpcModel(),
                        ReservationId = monitorConnectionData.ReservationId
                    }
                });
            }
            catch (OutboundCommunicationDisabledException ex)
            {
                throw ex.CreateRpcException(OutboundConnectionError.OutboundConnectionErrorOutboundCommunicationDisabled);
            }
            catch (RevisionNotSupportedException ex)
            {
                throw ex.CreateRpcException(OutboundConnectionError.OutboundConnectionErrorRevisionNotSupported);
            }
            catch (WrongSiteException ex)
            {
                throw ex.CreateRpcException(OutboundConnectionError.OutboundConnectionErrorWrongSite);
            }
            catch (ComputerNotFoundInConfigurationException ex)
            {
                throw ex.CreateRpcException(OutboundConnectionError.OutboundConnectionErrorComputerNotFoundInConfiguration);
            }
            catch (Exception ex)
            {
                throw ex.CreateRpcException();
            }
        }

        /// <summary>
        /// Records that this agent could not reach the given monitor endpoint, along with the proxy
        /// address and error text it reported. The reply is empty, and failures get only the
        /// generic conversion.
        /// </summary>
        public override Task<Empty> ReportConnectionError(ReportConnectionErrorRequest request, ServerCallContext context)
        {
            try
            {
                var computerAgentId = context.GetComputerAgentId();
                var monitorEndpointData = request.MonitorEndpoint.FromGrpcModel();
                var proxyAddress = request.ProxyAddress.FromGrpcString();
                var errorMessage = request.ErrorMessage.FromGrpcString();

                _brokerManager.AddConnectionIssueAgent(monitorEndpointData, computerAgentId, proxyAddress, errorMessage);

                return Task.FromResult(new Empty());
            }
            catch (Exception ex)
            {
                throw ex.CreateRpcException();
            }
        }
    }
}
