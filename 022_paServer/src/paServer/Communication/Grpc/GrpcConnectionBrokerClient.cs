/*
 * Wraps the ConnectionBrokerService stub for an agent. One call asks the broker to allocate a
 * monitor connection while avoiding the monitors the caller lists, and the other reports a failed
 * connection attempt back to the broker. Both calls send pat and agent computer name as metadata
 * and block until the reply arrives. An RpcException becomes a logged warning plus the exception
 * that ToSmartException builds. An allocation comes back as MonitorConnectionData, which carries
 * the chosen monitor endpoint and a reservation id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using paServer.Communication.Abstractions;
using ZalriVio.Communication.Grpc.v1;
using static ZalriVio.Communication.Grpc.v1.ConnectionBrokerService;
using Grpc.Core;
using log4net;
using CalnoRix.ZalriVio.Communication.Outbound;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;

namespace paServer.Communication.Grpc
{
    internal class GrpcConnectionBrokerClient : IConnectionBrokerClient
    {
        private static readonly ILog Log = LogManager.GetLogger("GrpcConnectionBrokerClientV1");

        private readonly ConnectionBrokerServiceClient _connectionBrokerClient;

        public GrpcConnectionBrokerClient(
            ConnectionBrokerServiceClient connectionBrokerClient)
        {
            _connectionBrokerClient = connectionBrokerClient ?? throw new ArgumentNullException(nameof(connectionBrokerClient));
        }

        public MonitorConnectionData AllocateConnectionForComputerAgent(
            string pat,
            string agentComputerName,
            IReadOnlyCollection<MonitorEndpointData> monitorsToAvoid,
            CancellationToken cancellationToken)
        {
            try
            {
                var metadata = GrpcExtensions.CreateMetadata(pat, agentComputerName);

                // Repeated proto fields are read-only, so the collection initializer adds the
                // converted endpoints to MonitorsToAvoid. An empty collection sends an empty list,
                // while a null one makes Select throw ArgumentNullException, which the catch does
                // not handle.
                var request = new AllocateConnectionRequest
                              {
                                  MonitorsToAvoid = { monitorsToAvoid.Select(m => m.ToGrpcMonitorEndpointDto()) },
                              };

                var response = _connectionBrokerClient.AllocateConnectionForComputerAgent(
                    request,
                    metadata,
                    cancellationToken: cancellationToken);

                // The reservation id is returned with the endpoint; it is the same kind of value
                // that GrpcAgentConnectionServiceClient.Connect sends as ReservationId.
                var allocatedConnection = response.AllocatedConnectionInfo;
                return new MonitorConnectionData
                       {
                           MonitorEndpoint = allocatedConnection.MonitorEndpoint.ToSmartMonitorEndpointData(),
                           ReservationId = allocatedConnection.ReservationId
                       };
            }
            catch (RpcException e)
            {
                Log.Warn($"gRPC service call {nameof(AllocateConnectionForComputerAgent)} has failed", e);
                throw e.ToSmartException(nameof(AllocateConnectionForComputerAgent));
            }
        }

        public void ReportConnectionError(
            string pat,
            string agentComputerName,
            MonitorEndpointData monitorEndpoint,
            string proxyAddress,
            string errorMessage,
            CancellationToken cancellationToken)
        {
            try
            {
                var metadata = GrpcExtensions.CreateMetadata(pat, agentComputerName);

                // Protobuf string setters throw on null, and both optional strings pass through
                // ToGrpcString before assignment.
                var request = new ReportConnectionErrorRequest
                              {
                                  MonitorEndpoint = monitorEndpoint.ToGrpcMonitorEndpointDto(),
                                  ProxyAddress = proxyAddress.ToGrpcString(),
                                  ErrorMessage = errorMessage.ToGrpcString()
                              };

                // The reply is not read; success simply means no exception was thrown.
                _connectionBrokerClient.ReportConnectionError(request, metadata, cancellationToken: cancellationToken);
            }
            catch (RpcException e)
            {
                Log.Warn($"gRPC service call {nameof(ReportConnectionError)} has failed", e);
                throw e.ToSmartException(nameof(ReportConnectionError));
            }
        }
    }
}
