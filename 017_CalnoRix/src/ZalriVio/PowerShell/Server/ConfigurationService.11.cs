/*
 * Updates an existing Azure cloud connection, found by its subscription, and picks the Azure
 * subscriptions to connect for an add request. The update takes the site, credentials, proxy and
 * data collectors from the request when given, and otherwise keeps the stored values. It validates
 * the merged values and re-tests the Azure connection with them. It then checks that the
 * subscription is still reachable, clones the stored configuration with the new values and submits
 * the difference through a batch update. GetNewSubscriptions narrows the subscription list from a
 * connection test to the display names in an add request.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using AzureCommon.AzureObjects;
using ZalriVio.AzureUtil;
using ZalriVio.CloudFormationTool;
using ZalriVio.Common.Core.API;
using ZalriVio.Common.Core.API.DetailedProgress;
using ZalriVio.Common.Core.Report;
using ZalriVio.ComputersProvider;
using ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationService;
using ZalriVio.Credentials;
using ZalriVio.DataCollectorBL.BLCommon;
using ZalriVio.Events;
using ZalriVio.Events.Contract;
using ZalriVio.Hypervisors.CommonDataStructures;
using ZalriVio.Hypervisors.Tester;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contract;
using ZalriVio.PowerShell.Common.Contract.CloudConnection;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using ZalriVio.PowerShell.Common.Contract.CloudDataCenter.Connection;
using ZalriVio.PowerShell.Common.Contract.EucConnection;
using ZalriVio.PowerShell.Common.Contract.ExportRule;
using ZalriVio.PowerShell.Common.Contract.OrganizationSettings;
using ZalriVio.PowerShell.Common.Contract.TriggerSchedule;
using ZalriVio.PowerShell.Common.Contract.TriggerTemplates;
using ZalriVio.PowerShell.Common.Exceptions;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Common.Mapping;
using ZalriVio.PowerShell.Common.Schedule;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.ServiceDiscovery.Agents;
using ZalriVio.ServiceDiscovery.Common;
using ZalriVio.UM.ShadowAccounts.Client.Configuration;
using ZalriVio.UserManagement.Services;
using ZalriVio.Utilities.Platform;
using log4net;

using Name = AWSCommon.AWSObjects.Name;
using Tag = AWSCommon.AWSObjects.Tag;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<Configuration.IConfigurationService>, 
        ICloudConnectionService, IPowershellService, IEucConnectionService, IOrganizationSettingsService, 
        ISitesService, ITriggerSchedulesService, ITriggerTemplatesService, IIncidentTriggerService, ISharedCredentialaService,
        IExportRuleService, Configuration.IConfigurationService, IPermissionsService, IBuiltInSyncService, IAgentSettingsService
        , IGpuMonitoringService
    {
        /// <summary>
        /// Every step runs inside one try block, so any failure is logged once by the catch below
        /// and then rethrown to the caller.
        /// </summary>
        public void UpdateCloudConnection(UpdateCloudConnectionRequest request)
        {
            try
            {
                log.Debug($"{nameof(UpdateCloudConnection)} {nameof(UpdateCloudConnectionRequest)}: Subscription={request.Subscription}, " +
                    $"SiteName={request.SiteName}, " +
                    $"Credentials={JoinCredentialNames(request.Credentials)}, " +
                    $"ProxyAddress={request.Proxy?.ProxyAddress}, " +
                    $"ProxyCredentials={request.Proxy?.Credential}, " +
                    $"DataCollectorName={JoinCredentialNames(request.DataCollectorNames)}");
                // The permission check comes first, before the folder tree or key chain is read.
                CheckPermissions("47F5C3C9-1F90-4A51-A23A-CFFAA0C518A1");
                log.Debug($"{nameof(UpdateCloudConnection)} - Checking permissions finished successfully");
                var cloudConnectionsContainer = consoleEngine.FolderTree.CloudConnectionRoot;
                // The first connection whose Subscription matches the request, ignoring case under
                // the current culture, is used. If the cloud connection root is null, the result
                // is null and the ArgumentException below is thrown.
                var connection = cloudConnectionsContainer?.GetChildren().OfType<CalnoRix.ZalriVio.Client.Records.Azure.paAzureConnection>().FirstOrDefault(x =>
                            x.Subscription.Equals(request.Subscription, StringComparison.CurrentCultureIgnoreCase))
                            ?.AzureConfiguration;
                if (connection == null)
                {
                    throw new ArgumentException($"Cannot find azure connection with Subscription: {request.Subscription}");
                }
                log.Debug($"{nameof(UpdateCloudConnection)} - Existing connection to update: objectGuid={connection.ObjectGuid}, sName={connection.sName}");
                var siteId = connection.SiteId;
                // A null or empty SiteName keeps the stored SiteId. A name that matches no site
                // gives a null siteId, which is then passed to ValidateRequestData.
                if (!string.IsNullOrEmpty(request.SiteName))
                {
                    var siteName = request.SiteName;
                    siteId = siteMap.Value.GetSiteBySiteName(siteName)?.SiteId;
                    log.Debug($"{nameof(UpdateCloudConnection)} - Received Site Id={siteId} by SiteName={siteName}");
                }
                log.Debug($"{nameof(UpdateCloudConnection)} - Get KeyChainItems");
                // Stored credential IDs are resolved through the shared key chain, and any ID that
                // resolves to null is dropped.
                var keyChainItems = connection.KeyChainIds.Select(x => CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainFactory.SharedChain[x.Value.KeyChainId]).Where(x => x != null).ToList();
                log.Debug($"{nameof(UpdateCloudConnection)} - Existing connection KeyChainItems: count={keyChainItems?.Count()}, " +
                    $"friendlyNames={JoinCredentialNames(keyChainItems?.Select(x=> x.FriendlyName))}");
                // A null or empty Credentials list keeps the stored items. A non-empty list
                // replaces them with every shared key chain item whose FriendlyName appears in it.
                // For example, if the request lists "a" and "b" and only "a" exists, the result
                // holds one item.
                if (request.Credentials != null)
                {
                    if (request.Credentials.Any())
                    {
                        keyChainItems = CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainFactory.SharedChain.GetItems().Where(x => request.Credentials.Contains(x.FriendlyName)).ToList();
                        log.Debug($"{nameof(UpdateCloudConnection)} - Updated connection KeyChainItems: count={keyChainItems?.Count()}, " +
                            $"friendlyNames={JoinCredentialNames(keyChainItems?.Select(x => x.FriendlyName))}");
                    }
                }
                // All validation messages are joined with single spaces into one
                // ArgumentException, so the caller sees every problem at once.
                var validationErrors = ValidateRequestData(CloudConnectionType.Azure, keyChainItems, siteId, request.Proxy);
                if(validationErrors.Any())
                {
                    throw new ArgumentException(string.Join(" ", validationErrors));
                }
                log.Debug($"{nameof(UpdateCloudConnection)} - Validated request data successfully");
                // A null Proxy keeps the stored proxy settings, and any other value replaces them
                // completely.
                var proxySettings = connection.ProxySettings;
                if (request.Proxy != null)
                {
                    proxySettings = ToProxySettingsConfigElement(request.Proxy);
                }
                // Data collectors follow the same rule as credentials: null or empty keeps the
                // stored names, otherwise the request names are used as given.
                var dataCollectorNames = connection.ConnectVia.Select(x => x.Value.Datacollector).ToArray();
                log.Debug($"{nameof(UpdateCloudConnection)} - Existing connection dataCollectors: count={dataCollectorNames?.Count()}, names={JoinCredentialNames(dataCollectorNames)}");
                if(request.DataCollectorNames != null)
                {
                    if(request.DataCollectorNames.Any())
                    {
                        dataCollectorNames = request.DataCollectorNames;
                        log.Debug($"{nameof(UpdateCloudConnection)} - Updated connection dataCollectors: count={dataCollectorNames?.Count()}, names={JoinCredentialNames(dataCollectorNames)}");
                    }
                }
                // The stored service URL, connection type and identity type are always reused, so
                // only the proxy, credentials and data collectors can change here. The test
                // returns the reachable subscriptions and, through connectVia, the routing that is
                // written into the clone.
                var subsAzureConnectionInfo = ValidateAzureConnection(
                    connection.ServiceUrl,
                    (CalnoRix.ZalriVio.Azure.Enums.AzureConnectionType)connection.AzureConnectionType,
                    ConvertToAgentIdentityType(connection.IdentityType),
                    proxySettings,
                    keyChainItems,
                    dataCollectorNames,
                    out var connectVia);
                log.Debug($"{nameof(UpdateCloudConnection)} - Azure Connection validated successfully: received subscriptionList={JoinCredentialNames(subsAzureConnectionInfo.SubscriptionList?.Select(v => v.SubscriptionDisplayName))}");
                // This check compares SubscriptionId exactly and is case-sensitive, unlike the
                // case-insensitive lookup above. A request subscription that differs only in case
                // from the returned ID fails here even though the connection was found.
                if (!subsAzureConnectionInfo.SubscriptionList.Any(s => request.Subscription.Equals(s.SubscriptionId)))
                {
                    throw new ArgumentException($"Cannot connect to azure connection with Subscription: {request.Subscription}");
                }
                var batchUpdate = treeItemUpdateDispatcher.InitializeUpdate();
                // Changes go onto a clone, so the live connection stays unchanged until the batch
                // applies the computed updates.
                var updatedCloudConnection = CalnoRix.Configuration.ConfigManager.CloneElement(connection);
                updatedCloudConnection.ProxySettings = proxySettings;
                updatedCloudConnection.ConnectVia = connectVia;
                updatedCloudConnection.SiteId = siteId;
                // The change marker is the current UTC time in ticks.
                updatedCloudConnection.LastChangeSet = DateTime.UtcNow.Ticks;
                updatedCloudConnection.KeyChainIds = CreateAzureKeyChainIdCollection(keyChainItems);
                log.Debug($"{nameof(UpdateCloudConnection)} - Updated connection:objectGuid={updatedCloudConnection.ObjectGuid}" +
                    $",sName={updatedCloudConnection.sName}" +
                    $",subscriptionId={updatedCloudConnection.SubscriptionId}" +
                    $"parentGuid={updatedCloudConnection.ParentGuid}" +
                    $",keyChainIds={JoinCredentialNames(updatedCloudConnection.KeyChainIds?.Select(x => $"value={x.Value.KeyChainId}**friendlyName={x.Value.FriendlyName}"))}" +
                    $"connectVia={JoinCredentialNames(updatedCloudConnection.ConnectVia?.Select(x => $"key={x.Key}**value.DataCollector={x.Value.Datacollector}"))}");
                // The diff compares the modified clone against the original connection, and the
                // result decides whether anything is submitted.
                var changes = CalnoRix.Configuration.ConfigurationAdapter<CalnoRix.ZalriVio.Client.Folders.cuAzureConnectionTreeItem>.GetElementUpdates(updatedCloudConnection, connection);
                log.Debug($"{nameof(UpdateCloudConnection)} - changes.IsEmpty={changes.IsEmpty}");
                // Nothing is submitted when the diff is empty. SubmitChanges is waited on
                // synchronously with GetAwaiter().GetResult(), so a failure surfaces as its own
                // exception and not as an AggregateException.
                if (!changes.IsEmpty)
                {
                    batchUpdate.UpdateItem(connection, x => x.ApplyConfiguration(updatedCloudConnection, changes));
                    log.Debug($"{nameof(UpdateCloudConnection)} - SubmitChanges start");
                    treeItemUpdateDispatcher.SubmitChanges(batchUpdate).GetAwaiter().GetResult();
                    log.Debug($"{nameof(UpdateCloudConnection)} - Changes were submitted successfully");
                }
            }
            catch (Exception ex)
            {
                // The error is logged with the exception, and a bare throw keeps the original
                // stack trace for the caller.
                log.Error($"{nameof(UpdateCloudConnection)} failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the subscriptions from a connection test that the add request asks for, matched
        /// by display name.
        /// </summary>
        private IEnumerable<SubscriptionData> GetNewSubscriptions(AddCloudConnectionRequest request, CalnoRix.ZalriVio.Hypervisors.ExtensionConnectionInfo subsAzureConnectionInfo)
        {
            var cloudConnectionsContainer = consoleEngine.FolderTree.CloudConnectionRoot;
            // Collects the subscriptions of connections that are neither deleted nor in stealth
            // mode. A missing cloud connection root gives null here, which is replaced by an empty
            // list just below.
            var existingSubscriptionsToConnect = cloudConnectionsContainer?.GetChildren().
                OfType<CalnoRix.ZalriVio.Client.Records.Azure.paAzureConnection>().
                Where(x=>!x.IsDeleted && !x.StealthModeEnabled).
                Select(x=>x.Subscription).ToList();
            if(existingSubscriptionsToConnect == null)
            {
                existingSubscriptionsToConnect = new List<string>();
            }
            // The existing subscriptions are only logged; they do not filter the list that is
            // returned.
            log.Debug($"Existing subscriptions: {JoinCredentialNames(existingSubscriptionsToConnect)}");
            var subscriptionsToConnect = subsAzureConnectionInfo.SubscriptionList.ToList();
            // A null or empty Subscriptions list returns every validated subscription. Otherwise,
            // only entries whose SubscriptionDisplayName is in the request are kept. For example,
            // requesting "Dev" when the test returned "Dev" and "Prod" yields one entry, and a
            // requested name the test did not return adds nothing.
            if (request.Subscriptions != null)
            {
                if (request.Subscriptions.Any())
                {
                    subscriptionsToConnect = subscriptionsToConnect.Where(x => request.Subscriptions.Contains(x.SubscriptionDisplayName)).ToList();
                    log.Debug($"Intersection between Subscriptions from connection validation and Subscriptions from request: {JoinCredentialNames(subscriptionsToConnect?.Select(x => x.SubscriptionDisplayName))}");
                }
            }
            return subscriptionsToConnect;
        }
    }
}
