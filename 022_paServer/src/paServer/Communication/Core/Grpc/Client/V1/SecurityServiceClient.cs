/*
 * Exchanges an agent computer name and registration key for a pat with one blocking gRPC call. An
 * RpcException is logged and replaced by the exception that ToServiceCallUnavailableException
 * builds.
 */
using ZalriVio.Communication.Grpc.v1;
using Grpc.Core;
using log4net;
using paServer.Communication.Abstractions;
using System;
using System.Threading;

namespace paServer.Communication.Core.Grpc.Client.V1
{
    internal class SecurityServiceClient : ISecurityServiceClient
    {
        private static readonly ILog Log = LogManager.GetLogger("GrpcSecurityServiceClientV1");
        private readonly SecurityService.SecurityServiceClient _securityServiceClient;

        public SecurityServiceClient(SecurityService.SecurityServiceClient securityServiceClient)
        {
            _securityServiceClient = securityServiceClient ?? throw new ArgumentNullException(nameof(securityServiceClient));
        }

        public string CreatePat(string agentComputerName, string registrationKey, CancellationToken cancellationToken)
        {
            try
            {
                var request = new CreatePatRequest
                {
                    AgentComputerName = agentComputerName,
                    RegistrationKey = registrationKey
                };

                // No headers or deadline are sent, so only the caller's token can cut the call
                // short.
                var response = _securityServiceClient.CreatePat(request, null, null, cancellationToken);

                // The pat comes straight from the response, with no check for empty values.
                return response.Pat;
            }
            catch (RpcException exception)
            {
                Log.Warn("gRPC service call CreatePat has failed", exception);

                throw exception.ToServiceCallUnavailableException("CreatePat");
            }
        }
    }
}
