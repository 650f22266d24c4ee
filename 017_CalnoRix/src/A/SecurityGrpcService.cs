/*
 * Issues personal access tokens to agent computers over gRPC. It passes the computer name and
 * registration key to PersonalAccessTokenService and returns the token in the reply. Known
 * registration and credential failures become RpcExceptions with a specific
 * OutboundConnectionError code, and most of these also carry the exception's CorrelationId.
 * Anything else gets the generic conversion.
 */
using System;
using System.Threading.Tasks;
using ZalriVio.Communication.Grpc.v1;
using Grpc.Core;
using paServer.Core.Computer;
using paServer.Core.Sts;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions;

namespace A
{
    internal class SecurityGrpcService : SecurityService.SecurityServiceBase
    {
        /// <summary>
        /// Required token service; the constructor rejects null.
        /// </summary>
        private readonly PersonalAccessTokenService personalAccessTokenService;

        public SecurityGrpcService(PersonalAccessTokenService personalAccessTokenService)
        {
            this.personalAccessTokenService =
                personalAccessTokenService ?? throw new ArgumentNullException(nameof(personalAccessTokenService));
        }

        public override Task<CreatePatResponse> CreatePat(CreatePatRequest request,
            ServerCallContext context)
        {
            try
            {
                var pat = personalAccessTokenService.CreatePersonalAccessToken(
                    request.AgentComputerName, request.RegistrationKey);
                return Task.FromResult(new CreatePatResponse { Pat = pat });
            }
            catch (InvalidRegistrationKeyException ex)
            {
                throw ex.CreateRpcException(OutboundConnectionError.OutboundConnectionErrorInvalidRegistrationKey,
                    ex.CorrelationId);
            }
            catch (ComputerNotFoundInConfigurationException ex)
            {
                // This mapping passes no correlation id, unlike the three other specific cases.
                throw ex.CreateRpcException(OutboundConnectionError
                    .OutboundConnectionErrorComputerNotFoundInConfiguration);
            }

            catch (RegistrationKeyRequired ex)
            {
                throw ex.CreateRpcException(
                    OutboundConnectionError.OutboundConnectionErrorRegistrationKeyRequired, ex.CorrelationId);
            }
            catch (InvalidCredentialsException ex)
            {
                throw ex.CreateRpcException(
                    OutboundConnectionError.OutboundConnectionErrorInvalidCredentials, ex.CorrelationId);
            }
            catch (System.Exception ex)
            {
                throw ex.CreateRpcException();
            }
        }
    }
}
