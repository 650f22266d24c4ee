/*
 * Authenticates incoming unary gRPC calls before they reach their handlers. For any method not in
 * the allowed set, it reads the "pat" and "computer-name" request headers and passes them to the
 * session authenticator. It stores the returned claims principal on the call context, then calls
 * the handler. An InvalidPatException becomes an RpcException carrying
 * OutboundConnectionError.InvalidPat metadata, and any other failure becomes Unauthenticated.
 */
using Grpc.Core;
using Grpc.Core.Interceptors;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;
using FolderTreeSync;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Authentication
{
    /// <summary>
    /// Intercepts all incoming calls to validate the PAT
    /// </summary>
    internal class OutboundAuthenticationServerInterceptor : Interceptor
    {
        /// <summary>
        /// Full gRPC method names ("/package.Service/Method"), matched exactly and case-sensitively
        /// by the default string comparer; calls to these two run without any header check.
        /// </summary>
        private static readonly ISet<string> WhitelistedMethods = new HashSet<string>()
        {
            "/versionProvider.VersionsProvider/GetServiceVersions",
            "/securityService.v1.SecurityService/CreatePat"
        };

        private readonly ISessionAuthenticator _personalAccessTokenService;

        public OutboundAuthenticationServerInterceptor(ISessionAuthenticator personalAccessTokenService)
        {
            _personalAccessTokenService = personalAccessTokenService ?? throw new ArgumentNullException(nameof(personalAccessTokenService));
        }

        /// <summary>
        /// Only unary calls are checked here; other call types keep the base Interceptor behaviour.
        /// </summary>
        public override async Task<TResponse> UnaryServerHandler<TRequest, TResponse>(
            TRequest request, 
            ServerCallContext context, 
            UnaryServerMethod<TRequest, TResponse> continuation)
        {
            if (!WhitelistedMethods.Contains(context.Method))
            {
                // Metadata.GetValue yields null when a header is absent, and that null is handed
                // to the authenticator as is.
                string pat = context.RequestHeaders.GetValue("pat");
                string computerName = context.RequestHeaders.GetValue("computer-name");

                try
                {
                    var claimsPrincipal = await _personalAccessTokenService.AuthenticateAsync(pat, computerName);
                    // The principal is stored before the handler runs, so the handler can read it
                    // from the same context.
                    CallContextExtensions.SetClaimsPrincipal(context, claimsPrincipal);
                }
                catch (InvalidPatException ex)
                {
                    // This catch comes before the general one, so a rejected token is reported
                    // with the InvalidPat metadata rather than as a plain Unauthenticated status.
                    throw ex.ToRpcExceptionWithMetadata(OutboundConnectionError.InvalidPat);
                }
                catch (Exception ex)
                {
                    // Any other error, including one from the authenticator's own setup, is
                    // reported as Unauthenticated with the original message appended.
                    throw new RpcException(new Status(StatusCode.Unauthenticated, $"Failed to validate PAT: {ex.Message}"));
                }
            }

            // Reached only for allowed methods or after authentication succeeded.
            return await base.UnaryServerHandler(request, context, continuation);
        }

    }
}
