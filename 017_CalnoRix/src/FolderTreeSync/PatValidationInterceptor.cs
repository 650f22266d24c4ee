/*
 * Guards unary gRPC server calls by checking a personal access token before the real handler runs.
 * A static set of full method paths is exempt. For every other call, the interceptor reads the pat
 * and computer-name request headers and asks the injected authenticator for a ClaimsPrincipal. It
 * attaches that principal to the call context, then hands control to the next handler.
 * Authentication failures are turned into RpcExceptions, so the handler is never reached without a
 * principal.
 */
using Grpc.Core;
using Grpc.Core.Interceptors;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;

namespace FolderTreeSync
{
    internal class PatValidationInterceptor : Grpc.Core.Interceptors.Interceptor
    {
        private readonly ISessionAuthenticator sessionAuthenticator;
        /// <summary>
        /// Full method paths in /package.Service/Method form that skip authentication; built once
        /// in the static constructor and only read afterwards.
        /// </summary>
        private static readonly HashSet<string> unauthenticatedMethods;

        static PatValidationInterceptor()
        {
            HashSet<string> hashset = new HashSet<string>();
            hashset.Add("/versionProvider.VersionsProvider/GetServiceVersions");
            hashset.Add("/securityService.v1.SecurityService/CreatePat");
            PatValidationInterceptor.unauthenticatedMethods = hashset;
        }

        public PatValidationInterceptor(ISessionAuthenticator personalAccessTokenService)
        {
            ISessionAuthenticator authenticator = personalAccessTokenService;
            if (personalAccessTokenService == null)
            {
                throw new ArgumentNullException("personalAccessTokenService");
            }
            this.sessionAuthenticator = authenticator;
        }

        public override async Task<TResponse> UnaryServerHandler<TRequest, TResponse>(TRequest request, ServerCallContext context, UnaryServerMethod<TRequest, TResponse> continuation)
        {
            // context.Method carries the full path, so an exact, case-sensitive string match
            // decides the exemption; GetServiceVersions and CreatePat go straight to the
            // continuation.
            if (!PatValidationInterceptor.unauthenticatedMethods.Contains(context.Method))
            {
                // GetValue returns null for a missing header, and that null is handed to the
                // authenticator as is.
                String pat = context.RequestHeaders.GetValue("pat");
                String computerName = context.RequestHeaders.GetValue("computer-name");
                try
                {
                    ClaimsPrincipal principal = await this.sessionAuthenticator.AuthenticateAsync(pat, computerName);
                    CallContextExtensions.SetClaimsPrincipal(context, principal);
                }
                catch (InvalidPatException invalidPatException)
                {
                    // An InvalidPatException becomes an RpcException tagged with the InvalidPat
                    // connection error and no Guid.
                    throw RpcErrorExtensions.ToRpcExceptionWithMetadata(invalidPatException, OutboundConnectionError.InvalidPat, default(Guid?));
                }
                catch (Exception exception)
                {
                    // Any other failure, including one thrown by SetClaimsPrincipal, becomes
                    // Unauthenticated with the original message appended.
                    throw new RpcException(new Status(StatusCode.Unauthenticated, "Failed to validate PAT: " + exception.Message));
                }
            }
            // Reached only for exempt methods or after a principal was set; the base Interceptor
            // then invokes the continuation.
            return await base.UnaryServerHandler<TRequest, TResponse>(request, context, continuation);
        }
    }
}
