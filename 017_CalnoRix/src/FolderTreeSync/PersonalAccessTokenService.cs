/*
 * Issues and checks personal access tokens (PATs) for agent computers. ComputeSignature first
 * confirms that the computer is configured and that the caller's registration key matches the
 * configured one. It then asks the outbound security service to create a PAT. AuthenticateAsync
 * checks a presented PAT against a principal cache, then as a JWT signed with an RSA key fetched
 * from the same service, then against its organization and computer-name claims, and caches the
 * principal on success. Both methods reach the service through a client factory built on first use
 * from the current session, so a session must exist before the first service call.
 */
using ZalriVio.Client.Base;
using ZalriVio.OutboundSecurity.Contracts;
using ZalriVio.OutboundSecurity.Client;
using ZalriVio.OutboundSecurity.Client.Exceptions;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions;
using System;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Configuration.Services;
using log4net;

namespace FolderTreeSync
{
    internal class PersonalAccessTokenService : ISessionAuthenticator
    {
        /// <summary>
        /// The JWT must carry exactly these issuer and audience values, because the validation
        /// parameters turn on issuer and audience checks.
        /// </summary>
        const string PatIssuer = "ZalriVio Outbound Security Service";
        const string PatAudience = "ZalriVio Agent";

        /// <summary>
        /// Stays null until the first AuthenticateAsync call that misses the cache; after that the
        /// shown code reuses it and never refreshes it.
        /// </summary>
        private RsaSecurityKey _validationKey;
        private readonly IZalriVioCloudServicesDirector
            _cloudServicesDirector;
        private readonly IZalriVioSessionProvider _zalriVioSessionProvider;
        private readonly IAgentSettingsComponent _agentSettingsComponent;
        private readonly IComputersComponent _computersComponent;
        private readonly IOperationFailureLogger _outboundConnectionErrorReporter;
        private readonly IPrincipalStore _personalAccessTokenCache;
        /// <summary>
        /// Null until GetOutboundSecurityServiceClient first needs it; the same factory then serves
        /// every later call.
        /// </summary>
        private IServiceClientFactory<IMonitorOutboundSecurityServiceClient>
            _outboundSecurityServiceClientFactory;
        /// <summary>
        /// One handler is shared by all callers, so AuthenticateAsync takes a lock on it while
        /// validating.
        /// </summary>
        private readonly JwtSecurityTokenHandler _tokenHandler = new JwtSecurityTokenHandler();

        private static readonly ILog Log =
            LogManager.GetLogger("PersonalAccessTokenService");

        public PersonalAccessTokenService(
            IZalriVioCloudServicesDirector cloudServicesDirector,
            IZalriVioSessionProvider zalriVioSessionProvider,
            IAgentSettingsComponent agentSettingsComponent,
            IComputersComponent computersComponent,
            IOperationFailureLogger outboundConnectionErrorReporter,
            IPrincipalStore personalAccessTokenCache)
        {
            // Every dependency is required; passing null for any of them throws
            // ArgumentNullException before the object exists.
            _cloudServicesDirector = cloudServicesDirector ?? throw new ArgumentNullException(nameof(cloudServicesDirector));
            _zalriVioSessionProvider = zalriVioSessionProvider ?? throw new ArgumentNullException(nameof(zalriVioSessionProvider));
            _agentSettingsComponent = agentSettingsComponent ?? throw new ArgumentNullException(nameof(agentSettingsComponent));
            _computersComponent = computersComponent ?? throw new ArgumentNullException(nameof(computersComponent));
            _outboundConnectionErrorReporter = outboundConnectionErrorReporter ?? throw new ArgumentNullException(nameof(outboundConnectionErrorReporter));
            _personalAccessTokenCache = personalAccessTokenCache ?? throw new ArgumentNullException(nameof(personalAccessTokenCache));
        }

        private IServiceClientFactory<IMonitorOutboundSecurityServiceClient>
            OutboundSecurityServiceClientFactory
        {
            get => _outboundSecurityServiceClientFactory;
            set => _outboundSecurityServiceClientFactory = value;
        }

        /// <summary>
        /// Fetches the PAT signing key under a fresh correlation id, which appears in the log line
        /// before and after the call so the two can be matched. The key arrives as RSA parameters
        /// in XML form and is loaded with FromXmlString.
        /// </summary>
        private async Task<RsaSecurityKey> GetValidationKeyAsync()
        {
            var correlationId = Guid.NewGuid();
            Log.Info($"event_name=GettingPatValidationKey correlationId={correlationId}");
            var response =
                await GetOutboundSecurityServiceClient()
                    .GetPatValidationKey(correlationId);

            Log.Info($"event_name=GotPatValidationKey correlationId={correlationId}");
            var validationKey = response.Data.ValidationKey;
            var rsa = RSA.Create();
            rsa.FromXmlString(validationKey);
            return new RsaSecurityKey(rsa);
        }

        /// <summary>
        /// Returns a new PAT for a computer; the async service call is waited on with
        /// GetAwaiter().GetResult(), so this method blocks its thread.
        /// </summary>
        public string ComputeSignature(
            string computerName, string registrationKey)
        {
            try
            {
                // Only the existence of the computer matters here; the lookup result is discarded,
                // and a null result throws.
                _ = _computersComponent.TryGetComputerByName(computerName) ??
                    throw new ComputerNotFoundInConfigurationException();

                var configuredRegistrationKey =
                    _agentSettingsComponent.AgentSettings.RegistrationKey;

                if (string.IsNullOrEmpty(configuredRegistrationKey))
                {
                    throw new InvalidOperationException("Registration key for organization is not configured");
                }

                // Exact ordinal comparison, so "abc" and "ABC" do not match, and a null key from
                // the caller never matches.
                if (!string.Equals(registrationKey, configuredRegistrationKey, StringComparison.Ordinal))
                {
                    throw new InvalidOperationException($"Registration key does not match");
                }

                var client = GetOutboundSecurityServiceClient();
                var request = new CreatePatRequest
                {
                    RegistrationKey = registrationKey,
                    ComputerName = computerName,
                };

                var correlationId = Guid.NewGuid();
                ServiceResponse<CreatePatResponse> response;
                // The three missing-configuration exceptions from the client are translated into
                // service-call failures that carry this request's correlation id.
                try
                {
                    Log.Info($"event_name=CreatingPersonalAccessToken computerName={computerName} correlationId={correlationId}");
                    
                    response =
                        client.CreatePat(request, correlationId).GetAwaiter().GetResult();
                }
                catch (MissingOrganizationException)
                {
                    throw new ServiceCallFailedByIdAgentException(correlationId);
                }
                catch (MissingRegionException)
                {
                    throw new ServiceCallFailedByIdException(correlationId);
                }
                catch (MissingRegistrationKeyException)
                {
                    throw new ServiceCallFailedByIdRetryException(correlationId);
                }

                Log.Info($"event_name=CreatedPersonalAccessToken computerName={computerName} correlationId={correlationId}");
                return response.Data.Pat;
            }
            catch (ServiceCallFailedByIdAgentException)
            {
                Log.Info($"event_name=OrganizationIsMissing computerName={computerName}");
                throw;
            }
            catch (ServiceCallFailedByIdException)
            {
                Log.Info($"event_name=RegionIsMissing computerName={computerName}");
                throw;
            }
            catch (ServiceCallFailedByIdRetryException)
            {
                Log.Info($"event_name=OrganizationRegistrationKeyIsMissing computerName={computerName}");
                throw;
            }
            catch (Exception ex)
            {
                _outboundConnectionErrorReporter.LogOperationFailureDetails("Failed to generate PAT for computer", null, computerName, ex);
                throw;
            }
        }

        /// <summary>
        /// Creates the factory on the first call only; if creation throws, the field stays null and
        /// the next call tries again.
        /// </summary>
        private IMonitorOutboundSecurityServiceClient GetOutboundSecurityServiceClient()
        {
            OutboundSecurityServiceClientFactory ??= CreateOutboundSecurityServiceClientFactory();
            return OutboundSecurityServiceClientFactory.GetServiceClient();
        }

        private IServiceClientFactory<IMonitorOutboundSecurityServiceClient>
            CreateOutboundSecurityServiceClientFactory()
        {
            // The factory is built from the current session, so a missing session stops client
            // creation here.
            if (_zalriVioSessionProvider.CurrentSession == null)
            {
                throw new InvalidOperationException("ZalriVio Session is not initialized");
            }

            var factory =
                _cloudServicesDirector.GetOutboundSecurityServiceClientFactory(_zalriVioSessionProvider.CurrentSession);

            // The director returns null when no service URL is configured, and that is reported as
            // an error here.
            return factory ?? throw new InvalidOperationException("The URL for Outbound Security service is not configured");
        }

        /// <summary>
        /// Resolves a PAT to a claims principal for the named computer, or throws; every failure
        /// except InternalErrorException is also sent to the failure logger.
        /// </summary>
        public async Task<ClaimsPrincipal> AuthenticateAsync(string pat, string computerName)
        {
            try
            {
                if (string.IsNullOrEmpty(pat))
                {
                    throw new InvalidOperationException("Request does not contain a PAT");
                }

                if (string.IsNullOrEmpty(computerName))
                {
                    throw new InvalidOperationException("Request does not contain computer name");
                }

                // The cache key combines the PAT and the computer name. A hit returns at once
                // without re-checking the signature, lifetime or claims.
                if (_personalAccessTokenCache.TryGetPrincipal(pat, computerName, out var cachedPrincipal))
                {
                    return cachedPrincipal;
                }
                
                Log.Debug($"event_name=ValidatingPatForComputer computerName={computerName}");
                // The key is fetched on the first cache miss and kept in the field; calls that
                // find it null at the same time may each fetch it.
                var signingKey = _validationKey ??
                                                (_validationKey = await GetValidationKeyAsync());
                // RequireExpirationTime is false, so a token with no expiry is accepted, while
                // ValidateLifetime still rejects one whose expiry has passed.
                var validationParameters = new TokenValidationParameters
                {
                    IssuerSigningKey = signingKey,
                    ValidIssuer = PatIssuer,
                    ValidAudience = PatAudience,
                    ValidateIssuer = true,
                    ValidateAudience = true,
                    ValidateLifetime = true,
                    RequireExpirationTime = false,
                };

                ClaimsPrincipal principal;
                // Any validation error from the handler, such as a bad signature, issuer, audience
                // or lifetime, is wrapped as InvalidPatException with the original as inner
                // exception.
                lock (_tokenHandler)
                {
                    try
                    {
                        principal =
                            _tokenHandler.ValidateToken(pat, validationParameters, out _);
                    }
                    catch (Exception e)
                    {
                        throw new InvalidPatException("PAT is invalid", e);
                    }
                }

                // The organization is checked before the computer name, so a token from another
                // organization fails even if the names match.
                ValidateOrganization(principal);

                var fqdnClaim = principal.FindFirst(
                    AgentIdentityKeys.FqdnKey);
                if (fqdnClaim == null)
                {
                    throw new InvalidPatException("PAT does not have " + AgentIdentityKeys.FqdnKey + " claim");
                }

                var patComputerName = fqdnClaim.Value;
                // The comparison ignores case, so a claim of "PC-01" matches a request for
                // "pc-01".
                if (!string.Equals(patComputerName, computerName, StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidPatException($"Computer name from PAT ({patComputerName}) does not match request computer name ({computerName})");
                }

                // The principal is stored only after every check passes, so failed tokens are
                // never cached.
                _personalAccessTokenCache.StorePrincipal(pat, computerName, principal);
                Log.Debug($"event_name=ValidatedPatForComputer computerName={computerName}");
                return principal;
            }
            catch (InternalErrorException ex)
            {
                Log.Warn($"event_name=OutboundEnvironmentIsNotReadyException message={ex.Message}");
                throw;
            }
            catch (Exception e)
            {
                _outboundConnectionErrorReporter.LogOperationFailureDetails("PAT validation failed", null, computerName, e);
                throw;
            }
        }

        /// <summary>
        /// Requires the organization-id claim to equal the session's organization. If the claim
        /// value is not a GUID, the Guid constructor throws FormatException, which reaches the
        /// general handler in AuthenticateAsync.
        /// </summary>
        private void ValidateOrganization(ClaimsPrincipal principal)
        {
            var orgIdClaim = principal.FindFirst(AgentIdentityKeys.OrgIdKey);
            if (orgIdClaim == null)
            {
                throw new InvalidPatException("PAT does not have " + AgentIdentityKeys.OrgIdKey + " claim");
            }

            var currentOrganizationId = GetCurrentOrganizationId();
            var patOrganizationId = new Guid(orgIdClaim.Value);
            if (patOrganizationId != currentOrganizationId)
            {
                throw new InvalidPatException($"Organization id from PAT ({patOrganizationId}) does not match current organization id ({currentOrganizationId})");
            }
        }

        /// <summary>
        /// If any link from the session provider down to the organization id is null, the chain
        /// yields null and InternalErrorException is thrown instead.
        /// </summary>
        private Guid GetCurrentOrganizationId()
        {
            return _zalriVioSessionProvider?.CurrentSession?.OrganizationContext?.Organization?.OrganizationId ?? throw new InternalErrorException("Current organization id is unknown");
        }
    }
}
