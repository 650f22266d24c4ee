using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Grpc.Core;
using paServer.Communication.Abstractions;
using paServer.Communication.Abstractions.Exceptions;
using ZalriVio.Communication.Grpc;
using Xunit;

namespace CalnoRix.Tests.Communication
{
    // An agent's gRPC client calls the monitor's outbound server over Grpc.Core's native library,
    // both sides bound to 127.0.0.1: the server side is the monitor's own service, the client side
    // the agent's own client, which turns a failed call into the agent's service-call failure.
    public class OutboundGrpcTests
    {
        private static object Create(string typeName, params object[] args) =>
            Activator.CreateInstance(typeof(ServerVersionsData).Assembly.GetType(typeName, true),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);

        private static IServerVersionsClient VersionsClientOf(Server server, out Channel channel)
        {
            channel = new Channel("127.0.0.1", server.Ports.Single().BoundPort, ChannelCredentials.Insecure);
            return (IServerVersionsClient)Create("paServer.Communication.Grpc.GrpcServerVersionsClient", new VersionsProvider.VersionsProviderClient(channel));
        }

        private static Server Start(params ServerServiceDefinition[] services)
        {
            var server = new Server { Ports = { new ServerPort("127.0.0.1", 0, ServerCredentials.Insecure) } };
            foreach (var service in services)
                server.Services.Add(service);
            server.Start();
            return server;
        }

        [Fact]
        public void AnAgentReadsTheServicesTheOutboundServerOffers()
        {
            var server = Start(VersionsProvider.BindService((VersionsProvider.VersionsProviderBase)Create("FolderTreeSync.ServiceVersionsProvider")));
            try
            {
                var versions = VersionsClientOf(server, out var channel).GetVersions(CancellationToken.None);
                channel.ShutdownAsync().Wait();

                Assert.Equal(6, versions.ServerVersions.Count);
                Assert.Equal(new[] { "v1" }, versions.ServerVersions["AgentOperationsService"]);
            }
            finally
            {
                server.ShutdownAsync().Wait();
            }
        }

        [Fact]
        public void ACallTheServerDoesNotServeFailsAsAServiceCallFailure()
        {
            var server = Start();
            try
            {
                var client = VersionsClientOf(server, out var channel);
                var failure = Assert.Throws<ServiceCallFailedException>(() => client.GetVersions(CancellationToken.None));
                channel.ShutdownAsync().Wait();

                Assert.Contains("GetServerVersions", failure.Message);
                Assert.Contains(StatusCode.Unimplemented.ToString(), failure.Message);
            }
            finally
            {
                server.ShutdownAsync().Wait();
            }
        }
    }
}
