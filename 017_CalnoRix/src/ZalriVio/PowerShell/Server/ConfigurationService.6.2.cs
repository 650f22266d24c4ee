/*
 * Lets PowerShell callers read and change the sync settings of EUC folder-tree connections, and
 * list, remove and add cloud connections. The sync settings are read from a configuration store.
 * To change them, the code checks the request, finds the connection among the Azure connections
 * and XD sites in the loaded public configuration, and writes only the supplied fields through a
 * folder update that it submits and waits for. Cloud connections are read from the children of the
 * folder tree's cloud connection root. Adding a connection checks permissions, resolves the site,
 * picks key chain items, validates the request, and then queues one connection item per
 * subscription in a single folder update. The cloud methods log each exception and rethrow it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AzureCommon.AzureObjects;
using CalnoRix.Configuration;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Azure.Enums;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Folders.Interfaces;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.paEnums;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.PowerShell.Common.Contract.EucConnection;
using ZalriVio.PowerShell.Common.Contract.EucConnection.Data;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using ZalriVio.PowerShell.PSServerLib;


namespace ZalriVio.PowerShell.Server
{

    public partial class ConfigurationService : SecuredBasePowerShellService<Configuration.IConfigurationService>
    {

        // *******************************
        //    EUC tree sync config
        // *******************************

        public IEnumerable<PowerShell.Common.Contract.EucConnection.Data.FolderTreeExtensionConfig> GetEucSyncConfigs(string objectGuid)
        {
            // The whole configuration is read from the store on every call; this method keeps no
            // cache.
            FolderTreeSyncConfig folderTreeSyncConfig = FolderTreeSyncConfigStore.ReadConfiguration();

            // A null objectGuid returns every extension config. The query is lazy, so the filter
            // and the conversion by Get run only when the caller enumerates the result.
            return folderTreeSyncConfig.ExtensionConfigs
                .Where(config => objectGuid == null || config.ObjectGuid == objectGuid)
                .Select(config => config.Get());
        }


        /// <summary>
        /// Update EUC Sync configuration for given connection:
        /// * InitialWaitTime
        /// * Interval
        /// * IncludeExistingComputers
        /// * DeleteWhenNotAvailableMoreThan
        ///
        /// If new value for a given parameter is null it isn't updated.
        /// </summary>
        /// <param name="request">EUC Sync configuration</param>
        public void SetEucSyncConfig(SetEucSyncConfigRequest request)
        {
            // A request with no fields set is rejected before any other check or lookup runs.
            if (!anyParamSpecified(request))
            {
                throw new Exception("No parameters are set to be changed.");
            }

            // The interval is checked only when it is supplied; a missing interval keeps the
            // stored value.
            if(request.Interval != null && !isIntervalValid(request.Interval.Value))
            {
                throw new Exception("Interval value is not valid. If it's greater than 60 minutes "
                    + "it should be aligned to a 60-minutes step (e.g. 60, 120, etc.).");
            }

            // getFolderSyncConnections reads PublicConfig, so the public configuration must be
            // loaded before the lookup below.
            if (!NogginBoss.PublicConfiguration.IsPublicConfigurationLoaded)
            {
                throw new Exception("Public configuration is not loaded yet.");
            }

            // The search returns the first match by ObjectGuid, and Azure connections are searched
            // before XD sites because of the Concat order in getFolderSyncConnections.
            var connection = getFolderSyncConnections()
                .FirstOrDefault(c => c.ObjectGuid == request.ObjectGuid);

            if (connection == null)
            {
                throw new Exception($"Connection with ID = '{request.ObjectGuid}' has not been found.");
            }

            var folderUpdate = FoldersFacade.InitializeUpdate(connection);
            // Only non-null request fields are written, so other settings keep their current
            // values. For example, a request with only Interval = 120 changes the interval and
            // leaves Enabled untouched.
            folderUpdate.UpdateItem<cuTreeItem>(connection as cuTreeItem, (nodeFolder) =>
            {
                if (request.Enabled != null)
                {
                    nodeFolder.Enabled = request.Enabled.Value;
                }
                if (request.Interval != null)
                {
                    nodeFolder.Interval = request.Interval.Value;
                }

                if (request.IncludeExistingComputers != null)
                {
                    nodeFolder.IncludeExistingComputers = request.IncludeExistingComputers.Value;
                }
                if (request.DeleteWhenNotAvailableMoreThan != null)
                {
                    nodeFolder.DeleteWhenNotAvailableMoreThan = request.DeleteWhenNotAvailableMoreThan.Value;
                }

            });
            // The call blocks until the submission finishes, and any exception from it reaches the
            // caller unwrapped.
            FoldersFacade
                .SubmitChanges(folderUpdate)
                .GetAwaiter().GetResult();
        }

        /// <summary>
        /// Intervals are in minutes. For example, 45 returns true at the first branch, 90 gives 90
        /// % 60 = 30 and returns false, and 180 gives 0 and returns true. Any value up to 60,
        /// including 0, passes.
        /// </summary>
        private bool isIntervalValid(int intervalValue)
        {
            if ((TimeSpan.FromMinutes(intervalValue)) <= TimeSpan.FromHours(1))
            {
                // If the value is less than or equal to one hour, so any value is valid.
                return true;
            }

            // If grater than 1 hour it should be aligned to One-hour-step
            return (intervalValue % TimeSpan.FromHours(1).TotalMinutes) == 0;
        }

        /// <summary>
        /// Returns true when at least one of the four nullable fields, Enabled included, has a
        /// value.
        /// </summary>
        private bool anyParamSpecified(SetEucSyncConfigRequest request)
        {
            return request.Enabled != null ||
            request.Interval != null ||
            request.IncludeExistingComputers != null ||
            request.DeleteWhenNotAvailableMoreThan != null;
        }

        /// <summary>
        /// Combines the Azure connections and XD sites from the public configuration. OfType drops
        /// any entry that does not implement the sync settings interface.
        /// </summary>
        private IEnumerable<IExtensionSyncSettingsConfiguration> getFolderSyncConnections()
        {
            var azureConnections = NogginBoss.PublicConfiguration.PublicConfig.FolderTree
                .AzureConnections.Values.OfType<IExtensionSyncSettingsConfiguration>();
            var xdConnections = NogginBoss.PublicConfiguration.PublicConfig.FolderTree.XDSites.Values
                .OfType<IExtensionSyncSettingsConfiguration>();

            return azureConnections.Concat(xdConnections);
        }

        // *******************************
        //    Cloud (AWS or Azure) Connections
        // *******************************

        public IEnumerable<CloudConnection> GetCloudConnections()
        {
            try
            {
                // Returns null when the tree has no cloud connection root. The try covers only
                // building the query; the conversion to CloudConnection runs when the caller
                // enumerates.
                return NogginBoss.FolderTree.CloudConnectionRoot?.Children
                    .Select(connection => new CloudConnection(connection));
            }
            catch (Exception ex)
            {
                Logger.Error("GetCloudConnections failed", ex);
                throw;
            }
        }

        public void RemoveCloudConnection(string subscription)
        {
            try
            {
                Logger.Debug($"RemoveCloudConnection Subscription={subscription}");

                // The permission check runs before the lookup. A failed check goes through the
                // catch below, where it is logged and rethrown.
                CheckPermissions("47F5C3C9-1F90-4A51-A23A-CFFAA0C518A1");
                Logger.Debug($"RemoveCloudConnection - Check permission succeeded");

                // Only paAzureConnection children are matched, by SubscriptionId. When several
                // share a subscription, the first one is removed. A missing root also leads to the
                // ArgumentException below.
                var connectionToRemove = NogginBoss.FolderTree.CloudConnectionRoot?.GetChildren()
                    .OfType<paAzureConnection>().FirstOrDefault(x => x.SubscriptionId == subscription);
                if (connectionToRemove == null)
                {
                    throw new ArgumentException($"Cannot find azure connection with Subscription: {subscription}");
                }

                Logger.Debug($"RemoveCloudConnection - Found connection to remove: oGuid={connectionToRemove.oGuid} sName={connectionToRemove.sName}");
                
                Logger.Debug($"RemoveCloudConnection - Disconnect connection oGuid={connectionToRemove.oGuid} sName={connectionToRemove.sName}");
                // The connection is disconnected before it is removed from the folder tree.
                ConnectionManager.Disconnect(connectionToRemove);
                Logger.Debug($"RemoveCloudConnection - Disconnected connection successfully oGuid={connectionToRemove.oGuid} sName={connectionToRemove.sName}");

                // The call blocks until the removal task completes.
                NogginBoss.FolderTree.Remove(
                    new List<paRepositoryRecord> { connectionToRemove },
                    TreeUpdateSource.ComputersView,
                    true).GetAwaiter().GetResult();

                Logger.Debug($"RemoveCloudConnection - Removed from FolderTree successfully oGuid={connectionToRemove.oGuid} sName={connectionToRemove.sName}");
            }
            catch (Exception ex)
            {
                Logger.Error("RemoveCloudConnection failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Builds a principal context from the caller's UPN and email. Returns true if any of the
        /// given items grants that context master action permissions.
        /// </summary>
        private bool IsMasterUser(List<KeyChainItem> items)
        {
            var email = GetCallerUserEmail();
            var upn = GetCallerUpn();

            var principalContext = PrincipleContext.FromUpnAndEmail(upn, email);

            return items.Any(k => k.Visibility.HasMasterActionPermissions(principalContext));
        }

        public void AddCloudConnection(AddCloudConnectionRequest request)
        {
            try
            {
                Logger.Debug($"AddCloudConnection AddCloudConnectionRequest: " +
                    $"ConnectionType={request.ConnectionType}, " +
                    $"TenantId={request.TenantId}, " +
                    $"Subscriptions={ToStringJoined(request.Subscriptions)}, " +
                    $"SiteName={request.SiteName}, " +
                    $"Credentials={ToStringJoined(request.Credentials)}, " +
                    $"ProxyAddress={request.Proxy?.ProxyAddress}, " +
                    $"ProxyCredentials={request.Proxy?.Credential}, " +
                    $"DataCollectorName={ToStringJoined(request.DataCollectorNames)} " +
                    $"EnableAVD={request.EnableAvd}"
                    );

                CheckPermissions("47F5C3C9-1F90-4A51-A23A-CFFAA0C518A1");

                Logger.Debug($"AddCloudConnection - Checking permissions finished successfully");

                // This fixed site id is used when no site name is given. When a name is given, the
                // looked-up id replaces it and becomes null if no site matches; ValidateRequest
                // then receives that null.
                string siteId = "1827B8ED-1333-4798-AEC2-054F05EB1A98";
                if (!string.IsNullOrEmpty(request.SiteName))
                {
                    var siteNameCloud = request.SiteName;
                    siteId = SitesManager.Value.GetSiteBySiteName(siteNameCloud)?.SiteId;
                    Logger.Debug($"AddCloudConnection - Received Site Id={siteId} by SiteName={siteNameCloud}");
                }
                Logger.Debug($"AddCloudConnection - Get KeyChainItems");
                // An item is kept if the PowerShell identity or the calling user has master action
                // permissions on it. ToList makes the filter run once, so the same list can be
                // reused for validation, the connection and every new item.
                var keyChainItems = KeyChainFactory
                        .SharedChain.GetItems().Where(c => c.Visibility.HasMasterActionPermissions(powerShellHandler.PowerShellIdentity) ||
                        IsMasterUser(new List<KeyChainItem> { c })).ToList();

                Logger.Debug($"AddCloudConnection - Received KeyChainItems: count={keyChainItems?.Count()}, friendlyNames={ToStringJoined(keyChainItems?.Select(x => x.FriendlyName))}");
                // The result is a collection of messages. Any message aborts the call, with all
                // messages joined by spaces into a single ArgumentException.
                var validationResult = ValidateRequest(request.ConnectionType, keyChainItems, siteId, request.Proxy);

                if (validationResult.Any())
                {
                    throw new ArgumentException(string.Join(" ", validationResult));
                }

                Logger.Debug($"AddCloudConnection - Validated request data successfully");

                ProxySettingsConfigElement proxySettings = GetProxySettings(request.Proxy);
                AzureConnectionType internalConnectionType = GetConnectionType(request.ConnectionType);

                // Besides the connection, this call returns connectVia through the out parameter,
                // and every new item below stores it.
                var extensionConnection = GetExtensionConnection(request.TenantId, internalConnectionType,
                    GetInternalIdentityType(request.IdentityType),
                    proxySettings, keyChainItems, request.DataCollectorNames, out KeyedConfigurationCollection<HypervisorConnectViaSettings> connectVia);

                Logger.Debug($"AddCloudConnection - Azure Connection validated successfully");

                // The root folder is returned either way. The flag is true only when it was just
                // created, in which case it must be added to the update below.
                var awsFolder = NogginBoss.ConfigurationManager.CreateAwsRoot(out bool isAwsRootFolderCreated);

                Logger.Debug($"AddCloudConnection - RootFolderCreated={isAwsRootFolderCreated}");

                // An empty subscription list is rejected here, before any change is queued.
                var subscriptions = GetSubscriptions(request, extensionConnection);

                if (!subscriptions.Any())
                {
                    throw new ArgumentException($"No subscriptions to add for the tenant: {request.TenantId}");
                }

                Logger.Debug($"AddCloudConnection - Subscriptions to add: {ToStringJoined(subscriptions.Select(x => x.Id))}");

                // All items are collected in this one update, and nothing is stored until
                // SubmitChanges.
                var folderUpdate = FoldersFacade.InitializeUpdate();

                if (isAwsRootFolderCreated)
                {
                    folderUpdate.AddFolderItem(awsFolder);
                }

                foreach (var subscription in subscriptions)
                {
                    // The names of existing connections for the same subscription are passed to
                    // GetConnectionName so it can derive the new name. They are read from the
                    // current tree, not from items still pending in this update.
                    var existingConnectionsNames = NogginBoss.FolderTree.CloudConnectionRoot?
                    .GetChildren()
                    .OfType<paAzureConnection>()
                    .Where(x => x.SubscriptionId == subscription.Id)
                    .Select(x => x.sName)
                    .ToList();

                    // Each item gets a new ObjectGuid, the fixed parent id and the current UTC
                    // time in ticks. IsAvdCollectionDisabled is the inverse of EnableAvd.
                    var newFolder = new cuAzureConnectionTreeItem
                    {
                        FolderType = AzureFolderType.SubscriptionRoot,
                        KeyChainIds = GetKeyChainItems(keyChainItems),
                        ParentGuid = "1F5A2FA5-9369-4211-9D75-5BBA047527EC",
                        LastChangeSet = DateTime.UtcNow.Ticks,
                        eAzureFolderType = ExtensionTypes.Subscription,
                        ServiceUrl = request.TenantId,
                        IsAvdCollectionDisabled = !request.EnableAvd,
                        AzureConnectionType = (int)internalConnectionType,
                        ProxySettings = proxySettings,
                        ConnectVia = connectVia,
                        SubscriptionId = subscription.Id,
                        sName = SecurityHelper.GetConnectionName(subscription.Name, existingConnectionsNames),
                        SiteId = siteId,
                        ObjectGuid = Guid.NewGuid().ToString(),
                        IdentityType = GetIdentityType(request.IdentityType)
                    };

                    Logger.Debug($"AddCloudConnection - AddNewConnection:objectGuid={newFolder.ObjectGuid},sName={newFolder.sName}," +
                        $"subscriptionId={newFolder.SubscriptionId},parentGuid={newFolder.ParentGuid}," +
                        $"keyChainIds={ToStringJoined(newFolder.KeyChainIds?.Select(x => x.Value))}," +
                        $"connectVia={ToStringJoined(newFolder.ConnectVia?.Select(x => x.Value))}");

                    NogginBoss.FolderTree.AddNewConnection(folderUpdate, awsFolder, newFolder);
                }

                Logger.Debug($"AddCloudConnection - SubmitChanges start");

                // Every subscription's connection, plus the root folder when it was created, is
                // submitted together, and the call blocks until that finishes.
                FoldersFacade.SubmitChanges(folderUpdate).GetAwaiter().GetResult();

                Logger.Debug($"AddCloudConnection - Changes were submitted successfully");
            }
            catch (Exception ex)
            {
                Logger.Error("AddCloudConnection failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Maps the contract identity type to the enum stored on the tree item. AzureStorageFile
        /// and AzureVm map to their matches, and any other value, including unknown ones, maps to
        /// Standard.
        /// </summary>
        private ZalriVio.Common.Enums.AzureIdentityType GetIdentityType(PowerShell.Common.Contract.CloudConnection.Data.AzureIdentityType identityType)
        {
            switch (identityType)
            {
                case PowerShell.Common.Contract.CloudConnection.Data.AzureIdentityType.AzureStorageFile:
                    return ZalriVio.Common.Enums.AzureIdentityType.AzureStorageFile;
                case PowerShell.Common.Contract.CloudConnection.Data.AzureIdentityType.AzureVm:
                    return ZalriVio.Common.Enums.AzureIdentityType.AzureVm;
                default:
                    return ZalriVio.Common.Enums.AzureIdentityType.Standard;
            }
        }

        /// <summary>
        /// Performs the same mapping into the agent enum that GetExtensionConnection takes. Here
        /// too, any unmatched value maps to Standard.
        /// </summary>
        private AgentAzureIdentityType GetInternalIdentityType(PowerShell.Common.Contract.CloudConnection.Data.AzureIdentityType identityType)
        {
            switch (identityType)
            {
                case PowerShell.Common.Contract.CloudConnection.Data.AzureIdentityType.AzureStorageFile:
                    return CalnoRix.ZalriVio.Azure.Enums.AgentAzureIdentityType.AzureStorageFile;
                case PowerShell.Common.Contract.CloudConnection.Data.AzureIdentityType.AzureVm:
                    return CalnoRix.ZalriVio.Azure.Enums.AgentAzureIdentityType.AzureVm;
                default:
                    return CalnoRix.ZalriVio.Azure.Enums.AgentAzureIdentityType.Standard;
            }
        }
    }
}
