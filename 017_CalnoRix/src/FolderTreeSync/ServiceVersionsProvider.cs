/*
 * Answers the version query with a fixed list of six service names, each advertising only version
 * v1. The response is built fresh on each call and returned as an already completed task. The
 * request and call context are not read. A GetServiceVersions path is on the PAT interceptor's
 * exemption list, so a client can reach it without a token.
 */
using ZalriVio.Communication.Grpc;
using Grpc.Core;
using System.Threading.Tasks;

namespace FolderTreeSync
{
    internal class ServiceVersionsProvider : VersionsProvider.VersionsProviderBase
    {
        public override Task<GetServerVersionsResponse> GetServiceVersions(GetServerVersionsRequest request, ServerCallContext context)
        {
            // Task.FromResult wraps the synchronously built response, so nothing is awaited.
            return Task.FromResult<GetServerVersionsResponse>(new GetServerVersionsResponse
            {
                ServiceVersions = 
                {
                    new ServiceVersions
                    {
                        // Names and versions are plain strings, not checked against the services
                        // actually registered; adding one means adding another entry here.
                        ServiceName = "AgentCallbackService",
                        Versions = 
                        {
                            "v1"
                        }
                    },
                    new ServiceVersions
                    {
                        ServiceName = "BrokerProviderService",
                        Versions = 
                        {
                            "v1"
                        }
                    },
                    new ServiceVersions
                    {
                        ServiceName = "ConnectionBrokerService",
                        Versions = 
                        {
                            "v1"
                        }
                    },
                    new ServiceVersions
                    {
                        ServiceName = "AgentConnectionService",
                        Versions = 
                        {
                            "v1"
                        }
                    },
                    new ServiceVersions
                    {
                        ServiceName = "AgentOperationsService",
                        Versions = 
                        {
                            "v1"
                        }
                    },
                    new ServiceVersions
                    {
                        ServiceName = "SecurityService",
                        Versions = 
                        {
                            "v1"
                        }
                    }
                }
            });
        }
    }
}
