/*
 * Asks the server which versions of each gRPC service it offers and returns the answer as a map
 * from service name to version strings. Unlike the other clients, it sends no pat or computer-name
 * metadata.
 */
using System;
using System.Linq;
using paServer.Communication.Abstractions;
using static ZalriVio.Communication.Grpc.VersionsProvider;
using Grpc.Core;
using log4net;
using CalnoRix.ZalriVio.Communication.Outbound;

namespace paServer.Communication.Grpc
{
    internal class GrpcServerVersionsClient : IServerVersionsClient
    {
        private static readonly ILog Log = LogManager.GetLogger(nameof(GrpcServerVersionsClient));

        private readonly VersionsProviderClient _versionsProviderClient;

        public GrpcServerVersionsClient(
            VersionsProviderClient versionsProviderClient)
        {
            _versionsProviderClient = versionsProviderClient ?? throw new ArgumentNullException(nameof(versionsProviderClient));
        }

        public ServerVersionsData GetVersions(System.Threading.CancellationToken cancellationToken)
        {
            try
            {
                var response = _versionsProviderClient.GetServiceVersions(
                    new ZalriVio.Communication.Grpc.GetServerVersionsRequest(),
                    cancellationToken: cancellationToken);
                // Example: a reply that lists SecurityService with v1 and v2 becomes
                // ServerVersions["SecurityService"] = {"v1","v2"}. A service name that appears
                // twice makes ToDictionary throw ArgumentException, which the RpcException catch
                // does not handle.
                return new ServerVersionsData
                       {
                           ServerVersions = response.ServiceVersions.ToDictionary(
                               v => v.ServiceName,
                               v => v.Versions.ToArray())
                       };
            }
            catch (RpcException e)
            {
                Log.Warn("gRPC service call GetServerVersions has failed", e);
                throw e.ToSmartException("GetServerVersions");
            }
        }
    }
}
