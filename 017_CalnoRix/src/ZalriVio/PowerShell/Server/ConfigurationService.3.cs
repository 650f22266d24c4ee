/*
 * Handles GPU monitoring preferences, the Azure collecting-rules mode and Citrix site connections
 * for the configuration service. GPU settings are not saved here: an instruction is sent that
 * carries both the cached previous values and the requested ones. The Azure mode, by contrast, is
 * written into the cached organization settings object and saved directly. Citrix connections are
 * read back from the repository tree and split into broker address, port, collectors and failover
 * names. New connections are added under the organization-settings lock: the request is converted
 * and validated, data collectors are probed until one answers, duplicate names are rejected, and
 * the connection and its credentials are stored only when host discovery succeeds.
 */
namespace ZalriVio.PowerShell.Server
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using CalnoRix.ZalriVio.Common.AzureAPI.Abstractions.Factories;

    using global::ZalriVio.Common.Enums;
    using global::ZalriVio.ConfigurationModels.Repositories;
    using global::ZalriVio.PowerShell.Common.Contract.CloudConnection;
    using global::ZalriVio.PowerShell.Common.Contract.CloudConnection.Constants;
    using global::ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
    using global::ZalriVio.PowerShell.Common.Contract.Common;
    using global::ZalriVio.PowerShell.Common.Contract.CopyRightsConnection;
    using global::ZalriVio.PowerShell.Common.Contract.EucConnection.CitrixVAD;
    using global::ZalriVio.PowerShell.Common.Contract.EucConnection.Data;
    using global::ZalriVio.PowerShell.Common.Contract.GPUMonitoring;
    using global::ZalriVio.PowerShell.Common.Contract.OrganizationSettings;
    using global::ZalriVio.PowerShell.Common.Contract.Permissions;
    using global::ZalriVio.PowerShell.Common.Contract.ShadowAccountsConnection;
    using global::ZalriVio.PowerShell.Common.Contract.Sites;
    using global::ZalriVio.PowerShell.Common.Contract.Sites.Data;
    using global::ZalriVio.PowerShell.Common.Contract.VmwareConnection.Data;
    using global::ZalriVio.PowerShell.Common.Data.OrgSettings;
    using global::ZalriVio.PowerShell.Common.Data.OrgSettings.Agents.Azure;
    using global::ZalriVio.PowerShell.Common.Data.OrgSettings.ZalriVio;
    using global::ZalriVio.PowerShell.Common.Exceptions.OrgSettings;
    using global::ZalriVio.PowerShell.Common.Extensions;
    using global::ZalriVio.PowerShell.Common.Interfaces;
    using global::ZalriVio.PowerShell.Common.Utilities;
    using global::ZalriVio.PowerShell.Configuration;
    using global::ZalriVio.ServiceDiscovery.Common.Enums;
    using global::CalnoRix.Configuration;
    using global::CalnoRix.ZalriVio.Common.ComputersComponent.Computer;
    using global::CalnoRix.ZalriVio.CoreComponents;
    using global::CalnoRix.ZalriVio.CoreComponents.Component;
    using global::CalnoRix.ZalriVio.Instructions.Helpers;
    using global::CalnoRix.ZalriVio.MT.Common.Instructions.DataWithCompanyId;
    using Request = global::ZalriVio.PowerShell.Common.Contract.EucConnection.CitrixVAD.AddCitrixConnectionRequest;
    using global::CalnoRix.ZalriVio.OBR.Common.DataTransferContracts.DataWithCompanyId;
    using global::CalnoRix.ZalriVio.CoreComponents.WebSocket.Store;
    using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
    using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
    using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Records;
    using CalnoRix.ZalriVio.Client.Records.XenDesktop;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.Hypervisors;
    using CalnoRix.ZalriVio.Client.Records.Hypervisors;
    using CalnoRix.ZalriVio.OBR.Common.Instructions.PrivilegedDesktop;
    using CalnoRix.ZalriVio.OBR.Common.Instructions;
    using CalnoRix.ZalriVio.OBR.Common.Instructions.Shadow;

    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>, 
        ICloudConnectionService, IPowershellService, IEucConnectionService, IOrganizationSettingsService,
        ISitesService, ITriggerSchedulesService, ITriggerTemplatesService, IIncidentTriggerService,
        ISharedCredentialaService, IExportRuleService, IConfigurationService, IPermissionsService, IBuiltInSyncService,
        IAgentSettingsService, IGpuMonitoringService
    {
        public async Task SetGpuMonitoringConfiguration(GpuMonitoringRequest request)
        {
            // The cached settings supply the previous values. A GpuMonitoring built from a fixed
            // six-value array is used when the reports section or its GPU entry is missing, or
            // when Clone does not yield a GpuMonitoring.
            var orgSettings = await OrganizationSettingsFileRepository.GetFromCacheAsync().ConfigureAwait(false);
            var cacheGpuMonitoring = orgSettings?.Sections?.Reports?.GpuMonitoring?.Clone() as GpuMonitoring ?? new GpuMonitoring(new[] { 80, 250, 90, 3600, 90, 3600 });
            var gpuMonitoring = request.GpuMonitoring.ToGpuMonitoring();
            // Validation runs before the send, so if it throws, no instruction is sent.
            ValidateCpuMonitoringConfig(gpuMonitoring);
            // The instruction carries the company id, the previous and requested values, and the
            // caller's email as UserId.
            await storeInstructionsOperator.Send(new SetGpuMonitoringPreferences(GetCompanyGuid(), cacheGpuMonitoring, gpuMonitoring) { UserId = GetCallerUserEmail() });
        }

        public async Task SetGpuHostMonitoringConfiguration(GpuMonitoringHostRequest request)
        {
            // Same flow as SetGpuMonitoringConfiguration, but it reads the host GPU section and
            // sends the host instruction, with the same six-value default.
            var orgSettings = await OrganizationSettingsFileRepository.GetFromCacheAsync().ConfigureAwait(false);
            var cacheHostGpuMonitoring = orgSettings?.Sections?.Reports?.HostGpuMonitoring?.Clone() as GpuMonitoring ?? new GpuMonitoring(new[] { 80, 250, 90, 3600, 90, 3600 });
            var hostGpuMonitoring = request.GpuMonitoring.ToGpuMonitoring();
            ValidateCpuMonitoringConfig(hostGpuMonitoring);
            await storeInstructionsOperator.Send(new SetGpuHostMonitoringPreferences(GetCompanyGuid(), cacheHostGpuMonitoring, hostGpuMonitoring) { UserId = GetCallerUserEmail() });
        }

        #region Private members

#pragma warning disable CS8602 // Dereference of a possibly null reference.
#pragma warning disable CS8600 // Converting null literal or possible null value to non-nullable type.

        /// <summary>
        /// Builds the caller's principal from UPN and primary email, passing null as the third
        /// argument.
        /// </summary>
        public PrincipleContext GetPrincipleContext()
        {
            var userPrimaryEmail = GetCallerUserEmail();
            return PrincipleContext.FromUpnAndEmail(GetCallerUpn(), userPrimaryEmail, null);
        }

        public async Task SetAzureCollectingRulesMode(SetAzureCollectingRulesModeRequest request)
        {
            Log.Info($"{nameof(SetAzureCollectingRulesMode)} request: {request}");

            // Blocks on the cached read instead of awaiting; the returned object is changed in
            // place below and then saved.
            var organizationSettings = _organizationSettingsFileRepository.GetFromCacheAsync().GetAwaiter().GetResult();

            // An unchanged mode returns early, so nothing is saved and no change is logged.
            if (organizationSettings.ZalriVio.Agents.Azure.CollectingRulesMode == request.AzureCollectingRulesMode)
            {
                return;
            }

            // Kept only for the change log written after the save.
            var oldValue = organizationSettings.ZalriVio.Agents.Azure.CollectingRulesMode;

            organizationSettings.ZalriVio.Agents.Azure.CollectingRulesMode = request.AzureCollectingRulesMode;

            // Any non-zero mode counts as enabled. Default rules are created only when no
            // collecting rules exist, so existing rules survive a mode switch.
            if (IsAzureCollectingRulesModeEnabled(request.AzureCollectingRulesMode) &&
                 organizationSettings.ZalriVio.Agents.Azure.SessionHostCollectionFilters?.CollectingRules == null)
            {
                // One default rule per AzureSubscriptionSelectionMode value other than Undefined,
                // in the order Enum.GetValues returns them.
                var defaultRules = Enum.GetValues(typeof(AzureSubscriptionSelectionMode))
                    .Cast<AzureSubscriptionSelectionMode>()
                    .Where(m => m != AzureSubscriptionSelectionMode.Undefined)
                    .Select(m => AzureSessionHostCollectionFilters.GetSessionHostCollectionRule(m))
                    .ToList();

                organizationSettings.ZalriVio.Agents.Azure.SessionHostCollectionFilters = new AzureSessionHostCollectionFilters(defaultRules, Log);
            }

            // The save also blocks, so the method finishes only after the settings are persisted.
            _organizationSettingsFileRepository.SaveAsync(organizationSettings)
                .GetAwaiter()
                .GetResult();

            // The old value is logged through ToStringFallback with "undefined" as its fallback
            // text.
            Log.Info($"Azure collecting rules mode is changed from {oldValue.ToStringFallback("undefined")} to {request.AzureCollectingRulesMode}");
        }

        /// <summary>
        /// Enum.IsDefined is true only for values declared in AzureCollectingRulesMode, so raw
        /// integers can be checked before casting; an undeclared combination of declared values
        /// returns false.
        /// </summary>
        public bool CheckIfValueIsDefinedInAzureCollectingRulesModeEnum(int azureCollectingRulesMode) => Enum.IsDefined(typeof(AzureCollectingRulesMode), azureCollectingRulesMode);

        /// <summary>
        /// Treats 0 as disabled and every other value, declared or not, as enabled.
        /// </summary>
        private bool IsAzureCollectingRulesModeEnabled(AzureCollectingRulesMode azureCollectingRulesMode) => (int)azureCollectingRulesMode != 0;

        #endregion Azure

        #region EucConnection

        public CitrixConnection? GetCitrixConnection(string connectionId)
        {
            // Matches on ID with case-sensitive string equality; an unknown ID returns null.
            var citrixConnection = GetXenDesktopSiteConnections()
                .FirstOrDefault(ds => ds.ID.Equals(connectionId));
            if (citrixConnection is null)
            {
                return null;
            }

            var result = new CitrixConnection { Id = citrixConnection.ID };

            // The Url is split at its last colon, so for "srv1:80" the address is "srv1" and the
            // port is "80". Any scheme stays in BrokerAddress. The Url is expected to contain a
            // colon, because LastIndexOf returns -1 otherwise and Substring(0, -1) throws.
            result.BrokerAddress = citrixConnection.XDConfiguration.Url
                .Substring(0, citrixConnection.XDConfiguration.Url.LastIndexOf(':'));
            result.BrokerPort = citrixConnection.XDConfiguration.Url
                .Substring(citrixConnection.XDConfiguration.Url.LastIndexOf(':') + 1);

            // SiteName stays null when no cluster site shares the connection ID.
            result.SiteName = clusterSitesComponent.ClusterSites.FirstOrDefault(s => s.Id == citrixConnection.ID)?.SiteName;
            result.Credentials = citrixConnection.XDConfiguration.KeyChainId;
            // Only the keys of the ConnectVia and FailOverList collections are returned, not their
            // settings.
            result.DataCollectorNames = citrixConnection.XDConfiguration.ConnectVia
                .Select(cv => cv.Key).ToList();
            result.FailoverList = citrixConnection.XDConfiguration.FailOverList
                .Select(kv => kv.Key).ToList();

            return result;
        }

        public async Task<AddCitrixConnectionResponse> AddCitrixConnection(Request request)
        {
            // The lock serializes the whole add, so two concurrent adds cannot both pass the
            // duplicate-name check. For the same reason the body has no await, which C# forbids
            // inside a lock.
            lock (_organizationSettingsSyncRoot)
            {
                var convertResult = GetConvertedConnectionParameters(request);
                var validationResult = ValidateHypervisorData(convertResult);

                // Stops before any data collector is contacted if conversion or hypervisor
                // validation reported problems.
                ThrowExceptionIfValidationFailed(validationResult);

                // Build the exension info by trying to connect via the data collector names
                var extensionInfo = ValidateDataCollectorConnection(
                    request.DataCollectorNames,
                    convertResult.ConnectViaSettings,
                    convertResult.PaXenConnection,
                    convertResult.NortaLor!,
                    convertResult.VSphereConnectionCredentials);

                // Check to make sure we dont already have one with the given name
                EnsureSiteConnectionNotDuplicate(extensionInfo);

                // Attempt to discover remaining cache
                var (connectionResult, errors) = TryAddConnectionAndDiscoverHosts(convertResult.PaXenConnection);
                // The company id scopes the stored credentials.
                var companyId = GetCompanyGuid();

                // Both stores are written only when discovery succeeded. Otherwise the response
                // still returns the connection ID together with the failure reasons.
                if (connectionResult)
                {
                    _eucStoreRepository.Add(convertResult.PaXenConnection);
                    _credentialStoreRepository.Add(convertResult.PaXenConnection.ID, companyId, convertResult.VSphereConnectionCredentials);
                }

                return new AddCitrixConnectionResponse()
                {
                    Id = convertResult.PaXenConnection.ID,
                    DiscoverySucceeded = connectionResult,
                    DiscoveryFailureReasons = errors
                };
            }
        }

#pragma warning restore CS8602 // Dereference of a possibly null reference.
#pragma warning restore CS8600 // Converting null literal or possible null value to non-nullable type.

        private List<paXDSiteConnection> GetXenDesktopSiteConnections()
        {
            // A missing root folder yields an empty list rather than null, so callers can always
            // enumerate the result.
            var xenDesktopRootFolder = repositoryTree.GetXenDesktopRootFolder();

            // Keeps only site connections whose folder type is XenDesktop.
            var sites = xenDesktopRootFolder?
                .GetChildren()
                .OfType<paXDSiteConnection>()
                .Where(conf => conf.eXDFolderTypes == ExtensionTypes.XenDesktop)
                .ToList();

            return sites ?? new List<paXDSiteConnection>();
        }

        /// <summary>
        /// Collects every problem found instead of stopping at the first one; an empty list means
        /// the settings are valid.
        /// </summary>
        private List<string> ValidateCitrixConnectionSettings(string? siteName, KeyChainItem? credentialsKeyChainItem, int? brokerPort)
        {
            var result = new List<string>();

            // A null port is not reported, because the lifted comparison null <= 0 is false.
            if (brokerPort <= 0)
            {
                result.Add("Broker port value must be greater than 0.");
            }

            if (siteName == null)
            {
                result.Add("There was not found site by provided site name.");
            }


            if (credentialsKeyChainItem == null)
            {
                result.Add("The provided credentials are not found.");
            }

            // Credentials with no SiteId pass. Otherwise SiteId must equal the site name ignoring
            // case, so "SiteA" matches "sitea".
            if (credentialsKeyChainItem != null &&
                credentialsKeyChainItem.SiteId != null &&
                !string.Equals(credentialsKeyChainItem.SiteId, siteName, StringComparison.InvariantCultureIgnoreCase))
            {
                result.Add("The provided credentials don't belong to the provided site");
            }

            return result;
        }

        /// <summary>
        /// Example: current [A, B, C] with requested [C, X, A] gives C(in use, 0), A(in use, 1),
        /// B(not in use, 2). X is dropped because only names already in the current list can be
        /// used.
        /// </summary>
        private List<FailOverItem> BuildFailOverList(IEnumerable<string> requestedFailOverList, IEnumerable<string> currentFailOverList)
        {
            // A null or empty request falls back to the current list, which marks every current
            // name as in use in its existing order.
            var source = requestedFailOverList != null && requestedFailOverList.Any()
                ? requestedFailOverList
                : currentFailOverList;

            // Keys ignore case, so a name repeated in the requested list (for example "A" and "a")
            // makes Add throw ArgumentException.
            var helper = new Dictionary<string, FailOverItem>(StringComparer.OrdinalIgnoreCase);
            var position = 0;
            // foreach machine name from source that actually exists in currentFailOverList,
            // add a new entry that is marked as in use
            foreach (var name in source)
            {
                if (currentFailOverList.Any(f => string.Equals(f, name, StringComparison.OrdinalIgnoreCase)))
                {
                    helper.Add(name, new FailOverItem(name, true, position++));
                }
            }

            // for each machine name that was not in the source list.
            foreach (var name in currentFailOverList)
            {
                // skip if we added already the name
                if (helper.ContainsKey(name))
                {
                    continue;
                }

                // Current names left out of the request are kept as standby entries and numbered
                // after all the in-use ones.
                helper.Add(name, new FailOverItem(name, false, position++));
            }

            // Sorting by Position keeps the order in which names were added: requested order
            // first, then the remaining current order.
            return helper.Select(h => h.Value)
                .OrderBy(f => f.Position)
                .ToList();
        }

        private void ValidateFailOverList(List<FailOverItem>? failOverList)
        {
            // A null list is rejected in the same way as a list where no entry is in use.
            if (failOverList == null || !failOverList.Any(f => f.IsInUse))
            {
                throw new ArgumentException("At least one failover in the list should be in use.");
            }
        }

        /// <summary>
        /// Resolves each collector name into connect-via settings, then tries them one at a time
        /// until one returns extension info. Returns the first non-null result; throws if no name
        /// resolves or if every attempt returns null.
        /// </summary>
        private ExtensionConnectionInfo ValidateDataCollectorConnection(
            List<string> dataCollectorNames,
            KeyedConfigurationCollection<HypervisorConnectViaSettings> allConnectViaSettings,
            cuXDSiteConnectionItem siteConnection,
            KeyChainItem credentialsKeyChainItem,
            KeyChainItem connectionCredentials)
        {
            var keyChainPreference = CreateKeyChainPreference(credentialsKeyChainItem.GetKey());
            var testConnectionSettings = CreateTestConnectionSettings(
                keyChainPreference,
                siteConnection,
                credentialsKeyChainItem,
                connectionCredentials);

            foreach (string dataCollectorName in dataCollectorNames)
            {
                cuComputerTreeItem? computerTreeItem = computersComponent.ComputerItems
                    .FirstOrDefault(item => item.NetBios.Equals(dataCollectorName, StringComparison.OrdinalIgnoreCase));

                if (computerTreeItem == null)
                {
                    // A name that is not a known computer is ignored unless the site connection is
                    // of Console type.
                    if(siteConnection.eXDFolderTypes != ExtensionTypes.Console) {
                        continue;
                    }

                    // Lowercasing makes these local aliases case-insensitive, so "Local" also
                    // matches. Any other unknown name adds nothing.
                    switch (dataCollectorName.ToLower())
                    {
                        case "local":
                        case "console / monitor":
                        case "monitor":
                        case "zalrivio console / monitor":
                        case ".":
                            allConnectViaSettings.Add(HypervisorConnectViaSettings.CreateLocal());
                            break;
                    }
                }
                else
                {
                    // A known computer becomes a remote setting that connects through that
                    // computer's component and starts its agent.
                    allConnectViaSettings.Add(new HypervisorConnectViaSettings
                    {
                        ConnectToRemoteComponent = true,
                        StartAgent = true,
                        DisplayName = computerTreeItem.NetBios,
                        ObjectGuid= computerTreeItem.ObjectGuid
                    });
                }
            }

            // The collection passed in is mutated by the loop above, and any entries it already
            // held count here as well.
            if (!allConnectViaSettings.Values.Any())
            {
                throw new ArgumentException("None of the given data collector names were found in the configuration.");
            }

            ExtensionConnectionInfo? extensionInfo = null;
            var errorMessages = new List<string>();

            foreach (var connectViaSettings in allConnectViaSettings.Values)
            {
                // Attempts run one after another, each blocking on Result; the first non-null
                // result stops the loop, so later collectors are not contacted.
                var connectionAttempt = Task.Run(
                    () => TryGetDataFromDataCollector(connectViaSettings, testConnectionSettings));

                extensionInfo = connectionAttempt.Result;

                if (extensionInfo is not null)
                {
                    break;
                }
            }

            if (extensionInfo is null) // if it is still null, then we weren't able to do discovery with it
            {
                throw new Exception($"Failed to validate the connection with any of the given data collectors. " +
                    $"Errors: {string.Join(";", errorMessages)}");
            }

            return extensionInfo;
        }

        private void EnsureSiteConnectionNotDuplicate(ExtensionConnectionInfo extensionInfo)
        {
            var sites = GetXenDesktopSiteConnections();
            // Names are compared exactly, so a name that differs only in case is not treated as a
            // duplicate.
            if (sites.Any(s => s.Name == extensionInfo.Name))
            {
                throw new ArgumentException("The site connection with '" + extensionInfo.Name + "' broker already exists. You cannot add the same site connection twice.");
            }
        }

        #endregion

        public GetSitesResponse GetSites()
        {
            // Sites are sorted by name with the default string comparer, and each Site gets the
            // cluster site's Id.
            return new GetSitesResponse
            {
                Sites = clusterSitesComponent
                    .ClusterSites.Select(x => new Site(x.SiteName, x.Id))
                    .OrderBy(s => s.Name)
                    .ToList(),
            };
        }
    }
}
