/*
 * Wraps the BrokerProviderService stub so that a caller identified by pat and computer name can
 * ask which broker endpoint to use, getting it back as MonitorEndpointData. A failing call is
 * logged and rethrown as the exception that ToSmartException builds.
 */
using System;
using System.Threading;
using paServer.Communication.Abstractions;
using ZalriVio.Communication.Grpc.v1;
using static ZalriVio.Communication.Grpc.v1.BrokerProviderService;
using Grpc.Core;
using log4net;
using CalnoRix.ZalriVio.Communication.Outbound;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;

namespace paServer.Communication.Grpc
{
    internal class GrpcBrokerProviderClient : IBrokerProviderClient
    {
        private static readonly ILog Log = LogManager.GetLogger("GrpcBrokerProviderClientV1");

        private readonly BrokerProviderServiceClient _brokerProviderClient;

        public GrpcBrokerProviderClient(
            BrokerProviderServiceClient brokerProviderClient)
        {
            _brokerProviderClient = brokerProviderClient ?? throw new ArgumentNullException(nameof(brokerProviderClient));
        }

        public MonitorEndpointData GetBroker(
            string pat,
            string computerName,
            CancellationToken cancellationToken)
        {
            try
            {
                // Metadata is built inside the try, but only RpcException is caught, so any
                // failure while building it propagates unchanged.
                var metadata = GrpcExtensions.CreateMetadata(pat, computerName);

                var response = _brokerProviderClient.GetBroker(new GetBrokerRequest(), metadata, cancellationToken: cancellationToken);

                // A reply without BrokerEndpoint yields null instead of an exception, so callers
                // must handle a missing broker.
                return response.BrokerEndpoint?.ToSmartMonitorEndpointData();
            }
            catch (RpcException e)
            {
                Log.Warn($"gRPC service call {nameof(GetBroker)} has failed", e);
                throw e.ToSmartException(nameof(GetBroker));
            }
        }
    }
}
