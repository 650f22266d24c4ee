/*
 * Updates an existing Azure cloud connection in the folder tree, and provides helpers that
 * validate request data and build connection, key chain and proxy settings. UpdateCloudConnection
 * finds the stored connection by subscription and overlays the non-empty request values (site,
 * credentials, proxy, data collectors) on the stored ones. It checks them with
 * ValidateRequestData, then asks a data collector to validate the Azure connection through
 * ValidateAzureConnection, which also returns the connect-via collection. If the requested
 * subscription is still reported, it clones the configuration, applies the new values and submits
 * a batch folder update only when the clone differs from the stored element. The code shares the
 * partial class's logger, folder tree provider, site store and computer items provider.
 */
#region Using Directives

using AzureCommon.AzureObjects;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using ZalriVio.PowerShell.Common.Contract.EucConnection;
using ZalriVio.PowerShell.Common.Nuance;
using ZalriVio.PowerShell.Common.NuanceCommon;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Azure.Enums;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Common.Constants;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ProtosMessages;
using ProtosMessages.Request;
#endregion

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<ZalriVio.PowerShell.Configuration.IConfigurationService>
    {
        /// <summary>
        /// Request fields that are null or empty keep the stored values, and non-empty ones replace
        /// them rather than merge with them. Any exception, including the ArgumentExceptions thrown
        /// here, is logged once in the catch block and rethrown unchanged.
        /// </summary>
        public void UpdateCloudConnection(UpdateCloudConnectionRequest request)
        {
            try
            {
                _log.Debug($"UpdateCloudConnection UpdateCloudConnectionRequest: Subscription={request.Subscription}, SiteName={request.SiteName}, Credentials={ToJson(request.Credentials)}, ProxyAddress={request.Proxy?.ProxyAddress}, ProxyCredentials={request.Proxy?.Credential}, DataCollectorName={ToJson(request.DataCollectorNames)}");

                // Runs before any lookup or change, so a caller without this permission gets an
                // exception and nothing is read from the folder tree or written to it.
                CheckPermissions("47F5C3C9-1F90-4A51-A23A-CFFAA0C518A1");

                _log.Debug("UpdateCloudConnection - Checking permissions finished successfully");

                // The null-conditional chain yields null when the cloud connection root is absent,
                // when no paAzureConnection child has an exactly equal Subscription string, or
                // when the matching child has no AzureConfiguration. The first match wins.
                var azureConnection =
                    _folderTreeProvider.FolderTree.CloudConnectionRoot
                                ?.GetChildren().OfType<paAzureConnection>().FirstOrDefault(conn => conn.Subscription == request.Subscription)?.AzureConfiguration;

                if (azureConnection == null)
                {
                    throw new ArgumentException($"Cannot find azure connection with Subscription: {request.Subscription}");
                }

                _log.Debug($"UpdateCloudConnection - Existing connection to update: objectGuid={azureConnection.ObjectGuid}, sName={azureConnection.sName}");

                // siteId starts as the stored value. A non-empty SiteName replaces it with the
                // lookup result, which is null when no site has that name; ValidateRequestData
                // then reports the missing site instead of this method throwing.
                string siteId = azureConnection.SiteId;
                List<KeyChainItem> credentialSet;
                List<string> errors;

                if (!string.IsNullOrEmpty(request.SiteName))
                {
                    var siteName = request.SiteName;
                    siteId = _siteInfoStore.Value.GetSiteBySiteName(siteName)?.SiteId;
                    _log.Debug($"UpdateCloudConnection - Received Site Id={siteId} by SiteName={siteName}");
                }

                _log.Debug($"UpdateCloudConnection - Get KeyChainItems");

                // Each stored key chain id is resolved against the shared chain, and ids that no
                // longer resolve are dropped. A removed credential therefore just shrinks the set,
                // possibly to empty, which validation rejects.
                credentialSet = azureConnection
                                    .KeyChainIds.Select(item => KeyChainFactory.SharedChain.GetItem(item.Value.KeyChainId))
                                    .Where(item => item != null)
                                    .ToList();

                _log.Debug($"UpdateCloudConnection - Existing connection KeyChainItems: count={credentialSet?.Count()}, friendlyNames={ToJson(credentialSet?.Select(item => item.FriendlyName))}");

                // Request credentials replace the stored set completely. They are matched by key
                // against all items of the shared chain, so unknown keys are silently absent: two
                // requested keys of which only one exists yield a one-item set.
                if ((request.Credentials != null) && (request.Credentials.Any()))
                {
                    credentialSet = KeyChainFactory
                                    .SharedChain
                                    .GetItems()
                                    .Where(item => request.Credentials.Contains(item.Key))
                                    .ToList();

                    _log.Debug($"UpdateCloudConnection - Updated connection KeyChainItems: count={credentialSet?.Count()}, friendlyNames={ToJson(credentialSet?.Select(item => item.FriendlyName))}");
                }

                // All problems are collected before anything throws, and they are joined with
                // spaces into one ArgumentException, so a caller with both a missing site and a
                // bad proxy port sees both messages at once.
                errors = ValidateRequestData(
                    CloudConnectionType.Azure,
                    credentialSet,
                    siteId,
                    request.Proxy);

                if (errors.Any())
                {
                    throw new ArgumentException(string.Join(" ", errors));
                }

                _log.Debug($"UpdateCloudConnection - Validated request data successfully");


                // A request proxy replaces the stored settings as a whole. A null request proxy
                // keeps the stored settings, so this path cannot clear a proxy.
                var proxySettings = azureConnection.ProxySettings;
                if (request.Proxy != null)
                {
                    proxySettings = CreateProxySettings(request.Proxy);
                }

                // The stored ConnectVia keys serve as data collector names;
                // ValidateAzureConnection later matches these names against computer item names.
                var dataCollectors = azureConnection.ConnectVia.Select(row => row.Key).ToArray();

                _log.Debug($"UpdateCloudConnection - Existing connection dataCollectors: count={dataCollectors?.Count()}, names={ToJson(dataCollectors)}");

                if ((request.DataCollectorNames != null) && (request.DataCollectorNames.Any()))
                {
                    dataCollectors = request.DataCollectorNames;

                    _log.Debug($"UpdateCloudConnection - Updated connection dataCollectors: count={dataCollectors?.Count()}, names={ToJson(dataCollectors)}");
                }

                // The service URL, connection type and identity type always come from the stored
                // configuration. This call throws when no named collector exists or none
                // validates, and its out value replaces ConnectVia below.
                var connectionnfo = ValidateAzureConnection(
                    azureConnection.ServiceUrl,
                    (AzureConnectionType)azureConnection.AzureConnectionType,
                    CreateAzureIdentityType(azureConnection.IdentityType),
                    proxySettings,
                    credentialSet,
                    dataCollectors,
                    out CalnoRix.Configuration.KeyedConfigurationCollection<HypervisorConnectViaSettings> connectVia);

                _log.Debug($"UpdateCloudConnection - Azure Connection validated successfully: received subscriptionList={ToJson(connectionnfo.SubscriptionList?.Select(confdata => confdata.Subscription))}");

                // A successful validation is not enough: the credentials must still see the
                // subscription being updated, otherwise nothing is changed.
                if (!connectionnfo.SubscriptionList.Any(conn => conn.Subscription == request.Subscription))
                {
                    throw new ArgumentException($"Cannot connect to azure connection with Subscription: {request.Subscription}");
                }

                // The batch is started before the diff; when there are no changes it is simply
                // never submitted.
                BatchFolderUpdate update = folderTreeBase.InitializeUpdate();

                // Cloning keeps the stored element untouched so it can be diffed against. The
                // clone gets a new LastChangeSet tick count and key chain id items with newly
                // generated ObjectGuids.
                var newAzureConfiguration = ConfigManager.CloneElement(azureConnection);

                newAzureConfiguration.ProxySettings = proxySettings;
                newAzureConfiguration.ConnectVia = connectVia;
                newAzureConfiguration.SiteId = siteId;
                newAzureConfiguration.LastChangeSet = DateTime.UtcNow.Ticks;
                newAzureConfiguration.KeyChainIds = CreateKeyChainItemIds(credentialSet);

                _log.Debug($"UpdateCloudConnection - Updated connection:objectGuid={newAzureConfiguration.ObjectGuid},sName={newAzureConfiguration.sName},subscriptionId={newAzureConfiguration.SubscriptionId},parentGuid={newAzureConfiguration.ParentGuid},keyChainIds={ToJson(newAzureConfiguration.KeyChainIds?.Select(item => item.Key))},connectVia={ToJson(newAzureConfiguration.ConnectVia?.Select(row => row.Key))}");

                // The diff between the clone and the stored element decides whether anything is
                // written at all.
                var changes = ConfigurationAdapter<cuAzureConnectionTreeItem>.GetElementUpdates(newAzureConfiguration, azureConnection);

                _log.Debug($"UpdateCloudConnection - changes.IsEmpty={changes.IsEmpty}");

                if (!changes.IsEmpty)
                {
                    // Only these five properties are copied to the stored item in the update
                    // callback; other properties of the clone are not applied.
                    update.UpdateItem<cuAzureConnectionTreeItem>(azureConnection, updateConnection =>
                    {
                        updateConnection.ProxySettings = newAzureConfiguration.ProxySettings;
                        updateConnection.ConnectVia = newAzureConfiguration.ConnectVia;
                        updateConnection.SiteId = siteId;
                        updateConnection.LastChangeSet = newAzureConfiguration.LastChangeSet;
                        updateConnection.KeyChainIds = newAzureConfiguration.KeyChainIds;
                    });

                    _log.Debug($"UpdateCloudConnection - SubmitChanges start");

                    // Blocks on the asynchronous submit, so its exceptions surface here and reach
                    // the catch block like any other failure.
                    folderTreeBase.SubmitChanges(update, false, null, false).GetAwaiter().GetResult();

                    _log.Debug($"UpdateCloudConnection - Changes were submitted successfully");
                }

            }
            catch (Exception e)
            {
                _log.Error("UpdateCloudConnection failed", e);
                throw;
            }
        }

        /// <summary>
        /// Returns the subscriptions reported by connection validation, narrowed to those named in
        /// the request when it names any. Example: reported A, B and C with requested B and D gives
        /// B. Subscriptions already in the folder tree are collected and logged.
        /// </summary>
        private IEnumerable<SubscriptionData> CheckNewSubscriptionData(AddCloudConnectionRequest request, ExtensionConnectionInfo connectionInfo)
        {
            var existingConnections = _folderTreeProvider.FolderTree.CloudConnectionRoot
                                ?.GetChildren().OfType<paAzureConnection>().Where(conn => conn.AzureConfiguration != null)
                                .Select(conn => conn.Subscription)
                                .ToList();

            // The null-conditional query gives null when the cloud connection root is absent; an
            // empty list takes its place.
            if (existingConnections == null)
            {
                existingConnections = new List<string>();
            }

            _log.Debug($"Existing subscriptions: {ToJson(existingConnections)}");

            var newConnectionsData = connectionInfo.SubscriptionList.ToList();

            // A null or empty request list applies no filter, so every reported subscription is
            // returned.
            if (request.Subscriptions != null && request.Subscriptions.Any())
            {
                newConnectionsData = newConnectionsData.Where(item => request.Subscriptions.Contains(item.Subscription)).ToList();
                _log.Debug($"Intersection between Subscriptions from connection validation and Subscriptions from request: {ToJson(newConnectionsData?.Select(item => item.Subscription))}");
            }

            return newConnectionsData;
        }

        /// <summary>
        /// Never throws for invalid data; each independent check appends its own message, and an
        /// empty list means the data passed. Callers decide how to report the messages.
        /// </summary>
        private List<string> ValidateRequestData(CloudConnectionType type, IEnumerable<KeyChainItem> keyChainItems, string siteId, ProxySettings proxy)
        {
            _log.Debug($"Validate Request Data");

            List<string> errors = new List<string>();

            // UpdateCloudConnection always passes Azure, so there this check depends only on the
            // contents of supportedCloudConnectionTypes.
            if (!supportedCloudConnectionTypes.Contains(type))
            {
                errors.Add(string.Format("Currently connection type: {0} is not supported.", type));
            }

            if (siteId == null)
            {
                errors.Add("There was not found site by provided site name.");
            }

            // Materialised once so that the emptiness check and the permission check see the same
            // items without enumerating the query twice.
            var credentialSet = keyChainItems.ToList();

            // The permission check runs only on a non-empty set, so missing credentials produce
            // one message, not two.
            if (!credentialSet.Any())
            {
                errors.Add("The provided credentials are not found or don't belong to the provided site.");

            }
            else if (!IsCredentialsSetAllowed(credentialSet))
            {
                errors.Add("You do not have permission to use this credential set. Ensure that you have the 'Allow' permission assigned in the Security Policy");
            }

            if (proxy != null)
            {
                // Address and port are required only for the Host proxy type; a port of zero or
                // below is rejected.
                if (proxy.ProxyType == ZalriVio.Common.Enums.ProxyType.Host)
                {
                    if (string.IsNullOrEmpty(proxy.ProxyAddress))
                    {
                        errors.Add("Please specify proxy address.");
                    }

                    if (proxy.ProxyPort <= 0)
                    {
                        errors.Add("Please specify valid proxy port.");
                    }
                }

                // A credential name is required whenever authentication is requested, whatever the
                // proxy type.
                if (proxy.RequiresAuthentication && string.IsNullOrEmpty(proxy.Credential))
                {
                    errors.Add("Please specify proxy credential.");
                }
            }

            return errors;
        }

        /// <summary>
        /// Resolves data collector names to computer items, then tries the collectors one by one
        /// and returns the first non-null validation result. The out collection holds every
        /// resolved collector, not only the one that succeeded.
        /// </summary>
        private ExtensionConnectionInfo ValidateAzureConnection(string url, AzureConnectionType connectionType, AgentAzureIdentityType identityType, ProxySettingsConfigElement proxySettings, IEnumerable<KeyChainItem> credentialsSet, string[] dataCollectorNames,
            out CalnoRix.Configuration.KeyedConfigurationCollection<HypervisorConnectViaSettings> connectVia)
        {
            _log.Debug($"Validate Azure Connection start");

            connectVia = new CalnoRix.Configuration.KeyedConfigurationCollection<HypervisorConnectViaSettings>();

            var connectionSettings = CreateAzureConnectionSettings(url, connectionType, identityType, proxySettings, credentialsSet);

            _log.Debug($"Azure ConnectionSettings created: TenantId={url},Url={connectionSettings.Url},ConnectionId={connectionSettings.ConnectionId}," +
                $"ExtensionType={connectionSettings.ExtensionType}," +
                $"CredentialsCollection={ToJson(connectionSettings.CredentialsCollection?.Select(x => x.Item1))}," +
                $"AzureConnectionType={connectionType}," +
                $"ProxySettingsAddress={connectionSettings.ProxySettings?.sProxyAddress},ProxySettingsCredentials={connectionSettings.ProxySettings?.CredentialsKey}");

            // Names are compared with case-sensitive equality on sName, and unknown names are
            // skipped silently: names X and Y with only Y configured give one entry.
            foreach (var name in dataCollectorNames)
            {
                var dataCollector = _computerItemsProvider.ComputerItems.FirstOrDefault(item => item.sName.Equals(name));

                if (dataCollector != null)
                {
                    connectVia.Add(new HypervisorConnectViaSettings()
                    {
                        ConnectToRemoteComponent = true,
                        StartAgent = true,
                        DisplayName = dataCollector.sName,
                        ObjectGuid = dataCollector.ObjectGuid
                    });
                }
            }

            // Thrown only when not a single name matched a computer item.
            if (!connectVia.Any())
            {
                throw new ArgumentException("None of the given data collector names were found in the configuration.");
            }

            ExtensionConnectionInfo connectionInfo = null;
            List<string> errors = new List<string>();
            // Each attempt is awaited synchronously before the next starts, and the loop breaks on
            // the first success, so later collectors are not contacted.
            foreach (var collector in connectVia.Values)
            {
                connectionInfo = Task.Run(async () =>
                {
                    erConnectionManagementServiceClient client;
                    try
                    {
                        // A failure to obtain a client is logged and returns null so the next
                        // collector is tried; such failures are not added to errors, so the final
                        // message lists only failed validation calls.
                        client = Nuance.NuanceClientsMgr.GetService<erConnectionManagementServiceClient>(collector.DisplayName, String.Empty);
                    }
                    catch (Exception e)
                    {
                        _log.Error($"Task has failed to establish connection: collector.DisplayName={collector.DisplayName}, errors={string.Join(",", e.Message)}");
                        return null;
                    }
                    _log.Debug($"Task was established connection with serviceUrl={url}");

                    // The token cancels the awaited call once the timeout elapses; the
                    // cancellation surfaces as an exception in the catch below.
                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(AzureConstants.NUANCE_REQUEST_TIMEOUT));
                    try
                    {
                        return await client.ValidateAzureConnectionAsync(new Request() { ConnectionSettings = connectionSettings, TimeoutInMilliseconds = AzureConstants.NUANCE_REQUEST_TIMEOUT }, cancellationToken: cts.Token);
                    }
                    catch (Exception e)
                    {
                        // errors is touched by one task at a time, because each Task.Run finishes
                        // before the loop moves on.
                        errors.Add($"collector.DisplayName={collector.DisplayName},errors={string.Join(",", e.Message)}");
                        _log.Error($"Task has failed to execute ValidateAzureConnectionAsync: collector={collector.DisplayName}, errors={string.Join(",", e.Message)}");
                        return null;
                    }
                }).GetAwaiter().GetResult();

                if (connectionInfo != null)
                {
                    _log.Debug($"Validation connection settings was succeeded with objectGuid={collector.ObjectGuid}, displayName={collector.DisplayName}");
                    break;
                }
            }

            // Reached only when every collector returned null, and the collected messages are
            // joined with semicolons.
            if (connectionInfo == null)
            {
                throw new Exception($"Failed to validate the connection with any of the given data collectors. Errors: {String.Join(";", errors)}");
            }

            return connectionInfo;
        }

        /// <summary>
        /// Credential keys go into the key chain preference and (FriendlyName, Username, Password)
        /// tuples into CredentialsCollection, both in the order of credentialsSet. Each call gets a
        /// new random ConnectionId, and a null proxy element leaves ProxySettings null.
        /// </summary>
        private static TestVmConnectionSettings CreateAzureConnectionSettings(string url, AzureConnectionType connectionType, AgentAzureIdentityType identityType, ProxySettingsConfigElement proxySettings, IEnumerable<KeyChainItem> credentialsSet)
        {
            MultipleKeyChainPreference keyChainPreference = new MultipleKeyChainPreference
            {
                KeyChainIds = credentialsSet.Select(c => c.Key).ToArray()
            };
            TestVmConnectionSettings settings = new TestVmConnectionSettings(keyChainPreference)
            {
                Url = url,
                ConnectionId = System.Guid.NewGuid().ToString(),
                ExtensionType = ExtensionType.Azure,
                CredentialsCollection = credentialsSet.Select(item => (item.FriendlyName, item.Username, item.Password)).ToArray(),
                AzureConnectionType = connectionType,
                AzureIdentityType = identityType, 
                ProxySettings = proxySettings?.ToProxySettings(KeyChainFactory.Instance),
            };

            return settings;
        }

        /// <summary>
        /// Builds one AzureKeyChainIdItem per credential, in input order, each with a newly
        /// generated ObjectGuid, so the ids differ on every call even for the same credentials.
        /// </summary>
        private static KeyedConfigurationCollection<AzureKeyChainIdItem> CreateKeyChainItemIds(IEnumerable<KeyChainItem> credentialSet)
        {
            KeyedConfigurationCollection<AzureKeyChainIdItem> result = new KeyedConfigurationCollection<AzureKeyChainIdItem>();

            credentialSet.ForEach(item =>
            {
                result.Add(new AzureKeyChainIdItem
                {
                    FriendlyName = item.FriendlyName,
                    ObjectGuid = Guid.NewGuid().ToString(),
                    KeyChainId = item.Key,
                });
            });

            return result;
        }

        /// <summary>
        /// A null proxy gives null. A credential name is matched against each key chain item's
        /// FriendlyName, or its Key when FriendlyName is null, and the first match wins; with no
        /// match CredentialsKey becomes null, while an empty name leaves it empty.
        /// </summary>
        private static ProxySettingsConfigElement CreateProxySettings(ProxySettings proxy)
        {
            if (proxy != null)
            {
                string credentialKey = string.Empty;

                if (!string.IsNullOrEmpty(proxy.Credential))
                {
                    credentialKey = KeyChainFactory.Instance.GetAllItems(false).FirstOrDefault(item => proxy.Credential == (item.FriendlyName ?? item.Key))?.Key;
                }

                // The Proxy settings.
                var proxySettings = new ProxySettingsConfigElement()
                {
                    ProxyType = (int)proxy.ProxyType,
                    ProxyAddress = proxy.ProxyAddress,
                    ProxyPort = proxy.ProxyPort,
                    AuthenticationScheme = (int)proxy.AuthenticationScheme,
                    RequiresAuthentication = proxy.RequiresAuthentication,
                    CredentialsKey = credentialKey
                };

                _log.Debug($"AddCloudConnection-ProxySettingsConfigElement:" +
                    $"ProxyType={proxySettings.ProxyType}," +
                    $"ProxyAddress={proxySettings.ProxyAddress}," +
                    $"ProxyPort={proxySettings.ProxyPort}," +
                    $"AuthenticationScheme={proxySettings.AuthenticationScheme}," +
                    $"CredentialsKey={proxySettings.CredentialsKey}");


                return proxySettings;
            }

            return null;
        }

        /// <summary>
        /// Azure maps to AzureGlobal and AzureForGov to AzureUsGov; any other value throws an
        /// ArgumentException that names it.
        /// </summary>
        private static AzureConnectionType ConvertCloudConnectionType(CloudConnectionType connectionType)
        {
            switch (connectionType)
            {
                case CloudConnectionType.Azure:
                    return AzureConnectionType.AzureGlobal;
                case CloudConnectionType.AzureForGov:
                    return AzureConnectionType.AzureUsGov;
                default:
                    throw new ArgumentException($"Unsupported cloud connection type:{connectionType}");
            }
        }
    }
}
