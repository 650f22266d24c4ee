/*
 * Brokers connections for computer agents. It builds domain values from the agent name in the call
 * context and the endpoint data in the request, then asks the endpoint provider to allocate a
 * connection or to apply endpoint settings. Known domain failures are mapped to specific
 * OutboundConnectionError codes so the agent can tell them apart, and all other failures pass
 * through the generic ToRpcException path.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Communication.Grpc.v1;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;

namespace FolderTreeSync
{
    /// <summary>
    /// Implementation of the Grpc service for connection brokering
    /// </summary>
    internal class ConnectionBrokerHandler : ConnectionBrokerService.ConnectionBrokerServiceBase
    {
        /// <summary>
        /// The single collaborator for both RPCs, set once in the constructor.
        /// </summary>
        private readonly IMonitorEndpointProvider _brokerManager;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="brokerManager">The handler for connection broker requests.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public ConnectionBrokerHandler(IMonitorEndpointProvider brokerManager)
        {
            _brokerManager = brokerManager ?? throw new ArgumentNullException(nameof(brokerManager));
        }

        /// <inheritdoc />
        public override Task<AllocateConnectionResponse> AllocateConnectionForComputerAgent(AllocateConnectionRequest request, ServerCallContext context)
        {
            try
            {
                // The agent is named by the call context, not by any request field.
                var computerAgentName = context.GetComputerFqdn();
                // ToList converts every endpoint at this point, inside the try, so a bad entry
                // fails here and is reported through the generic catch.
                var monitorsToAvoid = request.MonitorsToAvoid.Select(monitorEndpointDto => monitorEndpointDto.ToDomainEndpoint()).ToList();
                var message = _brokerManager.BuildConnection(computerAgentName, monitorsToAvoid);

                // Only the endpoint and the reservation id from the provider's result are returned
                // to the agent.
                return Task.FromResult(new AllocateConnectionResponse
                {
                    AllocatedConnectionInfo = new AllocatedConnectionInfo
                    {
                        MonitorEndpoint = message.MonitorEndpoint.ToGrpcEndpoint(),
                        ReservationId = message.ReservationId
                    }
                });
            }
            catch (OutboundCommunicationDisabledException e)
            {
                // Each listed domain exception is mapped to its own error code with no correlation
                // id. The catches are checked top to bottom, and anything not listed falls through
                // to the last one.
                throw e.ToRpcExceptionWithMetadata(OutboundConnectionError.OutboundConnectionsDisabled, null);
            }
            catch (RevisionNotSupportedException e)
            {
                throw e.ToRpcExceptionWithMetadata(OutboundConnectionError.UpdateRequired, null);
            }
            catch (WrongSiteException e)
            {
                throw e.ToRpcExceptionWithMetadata(OutboundConnectionError.LicenseIsNotSet, null);
            }
            catch (ComputerNotFoundInConfigurationException e)
            {
                throw e.ToRpcExceptionWithMetadata(OutboundConnectionError.AgentNotFound, null);
            }
            catch (Exception ex)
            {
                throw ex.ToRpcException();
            }
        }

        /// <inheritdoc />
        public override Task<Empty> ReportConnectionError(ReportConnectionErrorRequest request, ServerCallContext context)
        {
            try
            {
                var computerAgentName = context.GetComputerFqdn();
                var monitorEndpointData = request.MonitorEndpoint.ToDomainEndpoint();
                // The proxy address and the error message are unwrapped with FromGrpcString before
                // all four values are passed to ApplyEndpointSettings.
                var proxyAddress = request.ProxyAddress.FromGrpcString();
                var errorMessage = request.ErrorMessage.FromGrpcString();
                _brokerManager.ApplyEndpointSettings(monitorEndpointData, computerAgentName, proxyAddress, errorMessage);
                // The agent gets an empty acknowledgement, because the report produces no reply
                // data.
                return Task.FromResult(new Empty());
            }
            catch (Exception e)
            {
                throw e.ToRpcException();
            }
        }
    }
}
