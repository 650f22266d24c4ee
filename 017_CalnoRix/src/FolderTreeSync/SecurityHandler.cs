/*
 * Issues a token for an agent from its computer name and registration key by calling the session
 * authenticator. Known authenticator failures become distinct OutboundConnectionError codes, and
 * the exception's correlation id is passed along wherever the exception type provides one.
 */
using ZalriVio.Communication.Grpc.v1;
using Grpc.Core;
using System;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;

namespace FolderTreeSync
{
    /// <summary>
    /// Implementation of the Grpc service for security operations
    /// </summary>
    internal class SecurityHandler : SecurityService.SecurityServiceBase
    {
        /// <summary>
        /// Set once in the constructor; it is this service's only dependency.
        /// </summary>
        private readonly ISessionAuthenticator _personalAccessTokenService;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="personalAccessTokenService"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public SecurityHandler(ISessionAuthenticator personalAccessTokenService)
        {
            _personalAccessTokenService = personalAccessTokenService ?? throw new ArgumentNullException(nameof(personalAccessTokenService));
        }

        /// <inheritdoc />
        public override Task<CreatePatResponse> CreatePat(CreatePatRequest request, ServerCallContext context)
        {
            try
            {
                // Both inputs come straight from the request, whereas the other handlers read the
                // agent's identity from the call context.
                var pat = _personalAccessTokenService.ComputeSignature(request.AgentComputerName, request.RegistrationKey);
                return Task.FromResult(new CreatePatResponse { Pat = pat });
            }
            catch (ServiceCallFailedByIdRetryException e)
            {
                // Catch clauses are tried in order, and the compiler rejects a catch placed after
                // one for its base type. If these exception types are related, the more specific
                // ones must stay above ServiceCallFailedByIdException.
                throw e.ToRpcExceptionWithMetadata(OutboundConnectionError.CertificateUnreachable, e.CorrelationId);
            }
            catch (ComputerNotFoundInConfigurationException e)
            {
                // This exception type has no correlation id passed, so null is sent instead.
                throw e.ToRpcExceptionWithMetadata(OutboundConnectionError.AgentNotFound, null);
            }
            catch (ServiceCallFailedByIdAgentException e)
            {
                throw e.ToRpcExceptionWithMetadata(OutboundConnectionError.ServiceUnreachable, e.CorrelationId);
            }
            catch (ServiceCallFailedByIdException e)
            {
                throw e.ToRpcExceptionWithMetadata(OutboundConnectionError.InvalidActivationKey, e.CorrelationId);
            }
            catch (Exception e)
            {
                throw e.ToRpcException();
            }
        }
    }
}
