/*
 * Builds an MSAL managed identity application once, at construction, using either a user-assigned
 * identity picked by client id or the system-assigned identity, and then trades it for bearer
 * tokens on demand. GetAccessToken logs the request, calls the private acquisition helper, and
 * wraps any failure in an InvalidOperationException that keeps the original error as its inner
 * exception. The resource scope fixed at construction is used for every token request. ClientId
 * returns the supplied id, or a placeholder when none was given.
 */
using System;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Microsoft.Identity.Client;
using Microsoft.Identity.Client.AppConfig;
using AzureCloud.API.Interfaces;
using AzureCloud.API.Settings;

namespace AzureCloud.API.Services
{
    /// <summary>
    /// Handles authentication using Azure Managed Identity (System or User Assigned).
    /// </summary>
    public class ManagedIdentityAuthService : IAuthService
    {
        /// <summary>
        /// Used as ClientId when the supplied id is null, empty or whitespace, so logging and
        /// callers always see a non-empty value.
        /// </summary>
        private const string SystemAssignedClientIdPlaceholder = "SystemAssignedMI_DefaultKey"; // Placeholder for system-assigned
        private readonly IManagedIdentityApplication _managedIdentityApp;
        private readonly string _resourceScope;
        private readonly IdentityType _credentialType;
        private readonly string _clientId; // Store ClientId determined at construction

        public ManagedIdentityAuthService(IdentityType credentialType, string clientId, string resourceScope)
        {
            _credentialType = credentialType;
            _resourceScope = resourceScope;
            // Only the stored value gets the placeholder; BuildManagedIdentityApp is passed the
            // raw clientId argument, not this substituted value.
            _clientId = string.IsNullOrWhiteSpace(clientId) ? SystemAssignedClientIdPlaceholder : clientId;

            log.Debug($"Initializing ManagedIdentityAuthService with credentialType={credentialType}, clientId={ClientId}, resourceScope={resourceScope}");
            _managedIdentityApp = BuildManagedIdentityApp(credentialType, clientId);
        }

        /// <summary>
        /// Static, so it is initialized before any constructor runs and can be used in the
        /// constructor above even though it is declared below it.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ManagedIdentityAuthService));

        /// <inheritdoc />
        public string ClientId => _clientId;


        private IManagedIdentityApplication BuildManagedIdentityApp(IdentityType credentialType, string clientId)
        {
            IManagedIdentityApplication app;
            // Only the two managed identity types are accepted. Any other IdentityType throws
            // ArgumentException, so a wrong type fails at construction rather than at the first
            // token request.
            switch (credentialType)
            {
                case IdentityType.UserAssignedManagedIdentity:
                    app = ManagedIdentityApplicationBuilder
                              .Create(ManagedIdentityId.WithUserAssignedClientId(clientId))
                              .Build();
                    break;
                case IdentityType.SystemAssignedManagedIdentity:
                    app = ManagedIdentityApplicationBuilder.Create(ManagedIdentityId.SystemAssigned)
                              .Build();
                    break;
                default:
                    throw new ArgumentException($"Unsupported credential type for Managed Identity: {credentialType}", nameof(credentialType));
            }
            return app;
        }

        /// <inheritdoc />
        public async Task<AuthenticationHeaderValue> GetAccessToken(CancellationToken cancellationToken)
        {
            log.Debug($"Acquiring access token for scope '{_resourceScope}' using Managed Identity (Type: {_credentialType}, ClientId: {ClientId})...");
            try
            {
                // ConfigureAwait(false) lets the continuation run without returning to the
                // caller's synchronization context.
                return await AcquireManagedIdentityTokenAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                log.Error($"Failed to acquire Managed Identity token for scope '{_resourceScope}' (Type: {_credentialType}, ClientId: {ClientId}). Error: {ex.Message}", ex);
                // Callers get this exception type for every failure, including cancellation,
                // because catch (Exception) also catches OperationCanceledException.
                throw new InvalidOperationException($"Failed to acquire Managed Identity token for scope '{_resourceScope}'.", ex);
            }
        }

        private async Task<AuthenticationHeaderValue> AcquireManagedIdentityTokenAsync(CancellationToken cancellationToken)
        {
            // AcquireTokenForManagedIdentity handles the appropriate MSI endpoint detection.
            var result = await _managedIdentityApp.AcquireTokenForManagedIdentity(_resourceScope)
                                                  .ExecuteAsync(cancellationToken)
                                                  .ConfigureAwait(false);

            // TokenSource shows whether MSAL returned a cached token or fetched a new one from the
            // identity endpoint.
            log.Debug($"Successfully acquired Managed Identity token for scope '{_resourceScope}'. Token source: {result.AuthenticationResultMetadata.TokenSource}");
            // Wrapped with the "Bearer" scheme, ready to assign as an HTTP Authorization header.
            return new AuthenticationHeaderValue("Bearer", result.AccessToken);
        }
    }
}
