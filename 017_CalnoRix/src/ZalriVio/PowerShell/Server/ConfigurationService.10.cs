/*
 * Adds Azure cloud connections from a PowerShell request, one connection entry per new
 * subscription of a tenant. AddCloudConnection checks the caller's permission, resolves the site,
 * picks the shared key chain items named in the request and validates them. It then checks the
 * Azure connection, which yields the connection info and the connect-via values. It gathers every
 * new entry into one batch update and submits that batch only after all entries are built. The two
 * identity converters map one request value twice: once for the connection check and once for the
 * stored entry.
 */
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.Common.Service;
using ZalriVio.PowerShell.Common.Contract.CloudConnection;
using log4net;
using AzureCommon.AzureData;
using CalnoRix.ZalriVio.Azure.Enums;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using System;
using System.ServiceModel;
using ZalriVio.Common.Enums;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Common.Contract.EucConnection;
using AzureCommon.AzureObjects;
using AzureFolderType = ZalriVio.Common.Enums.AzureFolderType;
using System.Linq;
using ZalriVio.PowerShell.Common.Contract.IncidentTrigger;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.CoreComponents;
using System.Security.Cryptography.X509Certificates;
using ZalriVio.PowerShell.Common.ServiceErrors;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Interfaces;
using ZalriVio.Alerts.Contracts;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>, ICloudConnectionService, IPowershellService, IEucConnectionService, IOrganizationSettingsService, ISitesService, ITriggerSchedulesService, ITriggerTemplatesService, IIncidentTriggerService, ISharedCredentialaService, IExportRuleService, IConfigurationService, IPermissionsService, IBuiltInSyncService, IAgentSettingsService, IGpuMonitoringService
    {
        public void AddCloudConnection(AddCloudConnectionRequest request)
        {
            try
            {
                log.Debug($@"AddCloudConnection AddCloudConnectionRequest: ConnectionType={request.ConnectionType}, TenantId={request.TenantId}, Subscriptions={JoinCredentialNames(request.Subscriptions)}, SiteName={request.SiteName}, Credentials={JoinCredentialNames(request.Credentials)}, ProxyAddress={request.Proxy?.ProxyAddress}, ProxyCredentials={request.Proxy?.Credential}, DataCollectorName={JoinCredentialNames(request.DataCollectorNames)} EnableAVD={request.EnableAvd}");
                CheckPermissions("47F5C3C9-1F90-4A51-A23A-CFFAA0C518A1");
                log.Debug($"AddCloudConnection - Checking permissions finished successfully");
                // This fixed site id is used when no SiteName is given. If a name is given but
                // GetSiteBySiteName finds no site, the null-conditional leaves siteId null rather
                // than falling back to this default.
                var siteId = "1827B8ED-1333-4798-AEC2-054F05EB1A98";
                if (!string.IsNullOrEmpty(request.SiteName))
                {
                    var siteName = request.SiteName;
                    siteId = siteMap.Value.GetSiteBySiteName(siteName)?.SiteId;
                    log.Debug($@"AddCloudConnection - Received Site Id={siteId} by SiteName={siteName}");
                }

                log.Debug($"AddCloudConnection - Get KeyChainItems");
                // Only items whose FriendlyName appears in request.Credentials are kept, so names
                // with no matching key chain item are dropped silently here. The later validation
                // sees only the items that matched.
                var keyChainItems = KeyChainFactory.SharedChain.GetItems().Where(k => request.Credentials.Contains(k.FriendlyName)).ToList();
                log.Debug($@"AddCloudConnection - Received KeyChainItems: count={keyChainItems?.Count()}, friendlyNames={JoinCredentialNames(keyChainItems?.Select(k => k.FriendlyName))}");
                var validationErrors = ValidateRequestData(request.ConnectionType, keyChainItems, siteId, request.Proxy);
                if (validationErrors.Any())
                {
                    // All validation messages are joined with single spaces into one
                    // ArgumentException, so the caller gets every problem at once. Nothing has
                    // been created at this point.
                    throw new ArgumentException(string.Join(" ", validationErrors));
                }

                log.Debug($"AddCloudConnection - Validated request data successfully");
                var proxySettings = ToProxySettingsConfigElement(request.Proxy);
                var azureConnectionType = ToAzureConnectionType(request.ConnectionType);
                // Along with the connection info, this returns connectVia through an out
                // parameter. Every entry built in the loop gets that same value.
                var connectionInfo = ValidateAzureConnection(request.TenantId, azureConnectionType, ConvertToAgentIdentityType(request.IdentityType), proxySettings, keyChainItems, request.DataCollectorNames, out var connectVia);
                log.Debug($"AddCloudConnection - Azure Connection validated successfully");
                // The root folder is returned whether it already existed or was just made.
                // rootFolderCreated tells the batch below whether the folder itself must be
                // submitted too.
                var awsFolder = consoleEngine.ConfigurationManager.CreateAwsRoot(out var rootFolderCreated);
                log.Debug($@"AddCloudConnection - RootFolderCreated={rootFolderCreated}");

                var subscriptions = GetNewSubscriptions(request, connectionInfo);
                // If no subscriptions come back for the tenant, the method stops before a batch is
                // opened, so the tree is left unchanged.
                if (!subscriptions.Any())
                {
                    throw new ArgumentException($"No subscriptions to add for the tenant: {request.TenantId}");
                }

                log.Debug($@"AddCloudConnection - Subscriptions to add: {JoinCredentialNames(subscriptions.Select(s => s.Name))}");

                // Everything added below goes into this one batch, and SubmitChanges is the only
                // place it is sent. An exception before that line leaves the batch unsubmitted.
                var batchFolderUpdate = treeItemUpdateDispatcher.InitializeUpdate();
                if (rootFolderCreated)
                {
                    // A newly created root folder goes into the same batch ahead of the
                    // connections that are added under it.
                    batchFolderUpdate.AddFolderItem(awsFolder);
                }

                foreach (var subscription in subscriptions)
                {
                    // The names of existing connections with the same proxy address and tenant are
                    // gathered again for each subscription. They are passed with the subscription
                    // name to GetConnectionName. If CloudConnectionRoot is null, the list is null.
                    var connectionNodes = consoleEngine.FolderTree.CloudConnectionRoot?.GetChildren().OfType<paAzureConnection>().Where(t => t.AzureConfiguration?.ProxySettings?.ProxyAddress == request.Proxy?.ProxyAddress && t.AzureConfiguration?.ServiceUrl == request.TenantId).Select(v => v.sName).ToList();
                    // Each subscription gets its own entry with a fresh ObjectGuid and the current
                    // UTC ticks as LastChangeSet. All entries share the key chain ids, proxy
                    // settings and connectVia. EnableAvd is inverted, so EnableAvd=false gives
                    // IsAvdCollectionDisabled=true.
                    var newAzureConnection = new cuAzureConnectionTreeItem
                    {
                        FolderType = AzureFolderType.Connection,
                        KeyChainIds = CreateAzureKeyChainIdCollection(keyChainItems),
                        ParentGuid = "1F5A2FA5-9369-4211-9D75-5BBA047527EC",
                        LastChangeSet = DateTime.UtcNow.Ticks,
                        eAzureFolderType = ExtensionTypes.Azure,
                        ServiceUrl = request.TenantId,
                        IsAvdCollectionDisabled = !request.EnableAvd,
                        AzureConnectionType = (int)azureConnectionType,
                        ProxySettings = proxySettings,
                        ConnectVia = connectVia,
                        SubscriptionId = subscription.Id,
                        sName = ConnectionNamingService.GetConnectionName(subscription.Name, connectionNodes),
                        SiteId = siteId,
                        ObjectGuid = Guid.NewGuid().ToString(),
                        IdentityType = ConvertIdentityType(request.IdentityType)
                    };
                    log.Debug($@"AddCloudConnection - AddNewConnection:objectGuid={newAzureConnection.ObjectGuid},sName={newAzureConnection.sName},subscriptionId={newAzureConnection.SubscriptionId},parentGuid={newAzureConnection.ParentGuid},keyChainIds={JoinCredentialNames(newAzureConnection.KeyChainIds?.Select(c => c.Value))},connectVia={JoinCredentialNames(newAzureConnection.ConnectVia?.Select(c => c.Value))}");
                    consoleEngine.FolderTree.AddNewConnection(batchFolderUpdate, awsFolder, newAzureConnection);
                }

                log.Debug($"AddCloudConnection - SubmitChanges start");
                // The asynchronous submit is waited on synchronously. GetAwaiter().GetResult()
                // rethrows the task's own exception rather than an AggregateException, so the
                // catch below logs the real failure.
                treeItemUpdateDispatcher.SubmitChanges(batchFolderUpdate).GetAwaiter().GetResult();
                log.Debug($"AddCloudConnection - Changes were submitted successfully");
            }
            catch (Exception e)
            {
                log.Error($"AddCloudConnection failed", e);
                // A bare throw keeps the original stack trace for the PowerShell caller after the
                // failure is logged.
                throw;
            }
        }

        /// <summary>
        /// Maps the request identity type onto the type stored on the connection entry; any value
        /// not listed (a service principal) becomes ServicePrincipal.
        /// </summary>
        private ZalriVio.Common.Enums.AzureIdentityType ConvertIdentityType(PowerShell.Common.Contract.CloudConnection.Data.AzureIdentityType identityType)
        {
            switch (identityType)
            {
                case PowerShell.Common.Contract.CloudConnection.Data.AzureIdentityType.SystemAssignedMI: return ZalriVio.Common.Enums.AzureIdentityType.SystemAssignedMI;
                case PowerShell.Common.Contract.CloudConnection.Data.AzureIdentityType.UserAssignedMI: return ZalriVio.Common.Enums.AzureIdentityType.UserAssignedMI;
                default: return ZalriVio.Common.Enums.AzureIdentityType.ServicePrincipal;
            }
        }

        /// <summary>
        /// Same mapping, but onto the agent type that the Azure connection check uses; unknown
        /// values become None.
        /// </summary>
        private AgentAzureIdentityType ConvertToAgentIdentityType(PowerShell.Common.Contract.CloudConnection.Data.AzureIdentityType identityType)
        {
            // The result of this method goes to ValidateAzureConnection, while ConvertIdentityType
            // sets the stored entry. For example, UserAssignedMI is checked as UserAssigned and
            // stored as UserAssignedMI, and any other value is checked as None and stored as
            // ServicePrincipal.
            switch (identityType)
            {
                case PowerShell.Common.Contract.CloudConnection.Data.AzureIdentityType.SystemAssignedMI: return AgentAzureIdentityType.SystemAssigned;
                case PowerShell.Common.Contract.CloudConnection.Data.AzureIdentityType.UserAssignedMI: return AgentAzureIdentityType.UserAssigned;
                default: return AgentAzureIdentityType.None;
            }
        }
    }
}
