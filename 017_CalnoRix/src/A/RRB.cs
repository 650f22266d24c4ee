/*
 * Issues personal access tokens (PATs) to agents and validates the tokens that agents present when
 * they connect. O first checks that the computer is configured and that the supplied registration
 * key exactly matches the organization's key. It then asks the outbound security service to create
 * a PAT, under a correlation id it generates for that call. The service client factory is built
 * from the current session on first use and reused afterwards. L awaits the validation key and
 * validates the token with it. EnsureOrganizationMatches compares the token's organization claim
 * with the session organization. Failures are reported through the error reporter and rethrown,
 * except the three missing-configuration cases that O maps and logs.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Threading.Tasks;
using ZalriVio.Client.Base;
using ZalriVio.OutboundSecurity.Client;
using ZalriVio.OutboundSecurity.Client.Exceptions;
using ZalriVio.OutboundSecurity.Contracts;
using log4net;
using Microsoft.IdentityModel.Tokens;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Configuration.Services;

namespace A
{
    /// <summary>
    ///     Implements generation of PAT and validation of incoming calls from agents on service side
    /// </summary>
    internal partial class RRB : GRB
    {
        /// <summary>
        /// Every log entry from this class goes under this fixed logger name, written as key=value
        /// pairs led by event_name.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger("PersonalAccessTokenService");
        private const string TokenIssuer = "ZalriVio Outbound Security Service";
        private const string TokenAudience = "ZalriVio Agent";
        private readonly IZalriVioCloudServicesDirector _cloudServicesDirector;
        private readonly IZalriVioSessionProvider _zalriVioSessionProvider;
        private readonly IAgentSettingsComponent _agentSettingsComponent;
        private readonly IComputersComponent _computersComponent;
        /// <summary>
        /// Receives every failure from L, and from O except the three mapped missing-configuration
        /// exceptions.
        /// </summary>
        private readonly QRB _outboundConnectionErrorReporter;
        private readonly IRB _personalAccessTokenCache;
        /// <summary>
        /// Backing field for OutboundSecurityServiceClientFactory. It stays null until
        /// GetOutboundSecurityServiceClient first succeeds in creating a factory.
        /// </summary>
        private IServiceClientFactory<IMonitorOutboundSecurityServiceClient> G;

        public RRB(IZalriVioCloudServicesDirector cloudServicesDirector,
            IZalriVioSessionProvider zalriVioSessionProvider,
            IAgentSettingsComponent agentSettingsComponent, IComputersComponent computersComponent,
            QRB outboundConnectionErrorReporter, IRB personalAccessTokenCache)
        {
            T = new JwtSecurityTokenHandler();
            _cloudServicesDirector = cloudServicesDirector ?? throw new ArgumentNullException(nameof(cloudServicesDirector));
            _zalriVioSessionProvider = zalriVioSessionProvider ?? throw new ArgumentNullException(nameof(zalriVioSessionProvider));
            _agentSettingsComponent = agentSettingsComponent ?? throw new ArgumentNullException(nameof(agentSettingsComponent));
            _computersComponent = computersComponent ?? throw new ArgumentNullException(nameof(computersComponent));
            _outboundConnectionErrorReporter = outboundConnectionErrorReporter ??
                throw new ArgumentNullException(nameof(outboundConnectionErrorReporter));
            _personalAccessTokenCache = personalAccessTokenCache ?? throw new ArgumentNullException(nameof(personalAccessTokenCache));
        }

        private IServiceClientFactory<IMonitorOutboundSecurityServiceClient> OutboundSecurityServiceClientFactory
        {
            get => G;
            set => G = value;
        }

        /// <summary>
        /// The checks run in a fixed order: computer configured, organization key configured, keys
        /// equal. Only after all three pass is the remote service called. The exceptions thrown by
        /// these checks fall through to the general catch below, so they are reported as well as
        /// rethrown.
        /// </summary>
        public string O(string sAgentNetBiosName, string sRegistrationKey)
        {
            try
            {
                // A null result means the computer name is unknown to the configuration.
                if (_computersComponent.TryGetComputerByName(sAgentNetBiosName) == null) // if agent is reported to service, for which it is not configured
                {
                    throw new ComputerNotFoundInConfigurationException();
                }

                var sExpectedOrgKey = _agentSettingsComponent.AgentSettings.RegistrationKey;
                // A missing or empty configured key rejects every request before any comparison
                // happens.
                if (string.IsNullOrEmpty(sExpectedOrgKey))
                {
                    throw new InvalidOperationException("Registration key for organization is not configured");
                }

                // The comparison is ordinal, so it is case-sensitive. For example, "Key1" and
                // "key1" do not match.
                if (!string.Equals(sRegistrationKey, sExpectedOrgKey, StringComparison.Ordinal))
                {
                    throw new InvalidOperationException("Registration key does not match");
                }

                IMonitorOutboundSecurityServiceClient serviceClient = GetOutboundSecurityServiceClient();

                CreatePatRequest request = new CreatePatRequest
                {
                    RegistrationKey = sRegistrationKey,
                    ComputerName = sAgentNetBiosName
                };

                // A fresh id is generated for each call. It appears in both log lines and is
                // carried by each of the mapped exceptions.
                var correlationId = Guid.NewGuid();

                ServiceResponse<CreatePatResponse> response;
                try
                {
                    Log.Info($"event_name=CreatingPersonalAccessToken computerName={sAgentNetBiosName} correlationId={correlationId}");
                    // GetAwaiter().GetResult() blocks the calling thread, and it rethrows the
                    // original exception rather than an AggregateException. That is what allows
                    // the catch clauses below to match the client's specific exception types.
                    response = serviceClient.CreatePat(request, correlationId).GetAwaiter().GetResult();
                }
                catch (MissingOrganizationException)
                {
                    // This and the next two catches translate client exceptions into local types
                    // carrying the correlation id. Any other client exception passes through
                    // unchanged.
                    throw new OrganizationIsMissingException(correlationId);
                }
                catch (MissingRegionException)
                {
                    throw new RegionIsMissingException(correlationId);
                }
                catch (MissingRegistrationKeyException)
                {
                    throw new OrganizationRegistrrationKeyIsMissingException(correlationId);
                }

                Log.Info($"event_name=CreatedPersonalAccessToken computerName={sAgentNetBiosName} correlationId={correlationId}");
                // The PAT string is taken from the response data and returned to the caller.
                return response.Data.Pat;
            }
            catch (OrganizationIsMissingException)
            {
                // The three mapped exceptions are only logged at Info level here and are not sent
                // to the error reporter. Because these catches come before catch (Exception), the
                // general handler never sees them.
                Log.Info($"event_name=OrganizationIsMissing computerName={sAgentNetBiosName}");
                throw;
            }
            catch (RegionIsMissingException)
            {
                Log.Info($"event_name=RegionIsMissing computerName={sAgentNetBiosName}");
                throw;
            }
            catch (OrganizationRegistrrationKeyIsMissingException)
            {
                Log.Info($"event_name=OrganizationRegistrationKeyIsMissing computerName={sAgentNetBiosName}");
                throw;
            }
            catch (Exception ex)
            {
                // Reports every other failure, including the configuration and key checks above,
                // then rethrows it with its original stack.
                _outboundConnectionErrorReporter.N("Failed to generate PAT for computer", null, sAgentNetBiosName, ex);
                throw;
            }
        }

        private IMonitorOutboundSecurityServiceClient GetOutboundSecurityServiceClient()
        {
            // The factory is built lazily and stored on first use. If creation throws, nothing is
            // stored, so the next call tries again.
            OutboundSecurityServiceClientFactory = this.OutboundSecurityServiceClientFactory ?? CreateOutboundSecurityServiceClientFactory();
            return OutboundSecurityServiceClientFactory.GetServiceClient();
        }

        private IServiceClientFactory<IMonitorOutboundSecurityServiceClient> CreateOutboundSecurityServiceClientFactory()
        {
            // A factory can only be built for an existing session, so calls made before a session
            // exists fail here.
            if (_zalriVioSessionProvider.CurrentSession == null)
            {
                throw new InvalidOperationException("ZalriVio Session is not initialized");
            }

            IServiceClientFactory<IMonitorOutboundSecurityServiceClient>
                oMonitorOutboundSecurityServiceClientFactory =
                    _cloudServicesDirector.GetOutboundSecurityServiceClientFactory(_zalriVioSessionProvider.CurrentSession);

            // A null factory from the director is treated as the Outbound Security service URL not
            // being configured.
            if (oMonitorOutboundSecurityServiceClientFactory == null)
            {
                throw new InvalidOperationException("The URL for Outbound Security service is not configured");
            }

            return oMonitorOutboundSecurityServiceClientFactory;
        }

        public async Task<ClaimsPrincipal> L(string sAgentNetBiosName, string sPersonalAccessToken)
        {
            try
            {
                // The key is fetched on every call and then passed to ValidateToken together with
                // the expected computer name.
                RsaSecurityKey oSecurityKey = await GetTokenValidationMaterialAsync();

                return ValidateToken(sAgentNetBiosName, sPersonalAccessToken, oSecurityKey);
            }
            catch (Exception ex)
            {
                // Any failure, whether fetching the key or validating the token, is reported
                // together with the computer name and then rethrown.
                _outboundConnectionErrorReporter.N("Outbound connection FAILED", null, sAgentNetBiosName, ex);
                throw;
            }
        }

        private void EnsureOrganizationMatches(ClaimsPrincipal oClaimsPrincipal)
        {
            // The claim type comes from DRB.P. A token without that claim is rejected before the
            // organization comparison.
            Claim pOrganization = oClaimsPrincipal.FindFirst(DRB.P);
            if (pOrganization == null)
            {
                throw new InvalidPatException("PAT does not have " + DRB.P + " claim");
            }

            Guid gServiceOrganizationId = GetCurrentOrganizationId();

            // A claim value that is not a Guid throws FormatException here, not
            // InvalidPatException.
            var agentOrganizationId = new Guid(pOrganization.Value);
            if (agentOrganizationId != gServiceOrganizationId)
            {
                throw new InvalidPatException(
                    $"Organization id from PAT ({agentOrganizationId}) does not match current organization id ({gServiceOrganizationId})");
            }
        }

        private Guid GetCurrentOrganizationId()
        {
            // The null-conditional chain yields null if any link is null, from the provider
            // through to the organization, and each of those cases ends in
            // NoOrganizationAvailableException.
            var organizationId = _zalriVioSessionProvider?.CurrentSession?.OrganizationContext?.Organization?.OrganizationId;
            if (organizationId == null)
            {
                throw new NoOrganizationAvailableException("Current organization id is unknown");
            }

            return organizationId.Value;
        }
    }
}
