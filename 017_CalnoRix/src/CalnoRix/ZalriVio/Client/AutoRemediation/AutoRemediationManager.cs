/*
 * Decides, for each connected monitor client, whether to send it an auto-remediation request, and
 * builds that request from the console's AD connections, proxy settings and keychain credentials.
 * CheckIfAutoRemediationIsNeeded drives the flow. It reads each client's status row, tests the
 * remediation conditions and skips clients remediated within the last minute. It then fills the
 * request with credentials gathered by the private helpers. Credentials come from the union of the
 * monitor-shared and shared keychains, and one is only sent when its keychain timestamp equals the
 * timestamp held by the shared-credentials component.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using ZalriVio.ConfigurationModels.Models.SharedModels;

namespace CalnoRix.ZalriVio.Client.AutoRemediation
{
    public class AutoRemediationManager : IAutoRemediationManager
    {
        /// <summary>
        /// Maps a monitor client id to the local time its last remediation request was sent; the
        /// entry is dropped once the client meets no remediation condition, so a later failure is
        /// remediated at once.
        /// </summary>
        private readonly Dictionary<string, DateTime> _sameClientTimestamps;
        private readonly ISharedCredentialsComponent _sharedCredentialsComponent;
        private readonly IProxySettingsComponent _proxySettingsComponent;
        private readonly IAdConnectionsComponent _adConnectionsComponent;
        /// <summary>
        /// Minimum gap, in minutes, between two remediation requests to the same client; it is
        /// compared against TotalMinutes, so fractions of a minute count.
        /// </summary>
        private const int MinutesBetweenRemediations = 1;

        public AutoRemediationManager(
            IProxySettingsComponent proxySettingsComponent,
            IAdConnectionsComponent adConnectionsComponent,
            ISharedCredentialsComponent sharedCredentialsComponent)
        {
            _sameClientTimestamps = new Dictionary<string, DateTime>();
            _proxySettingsComponent = proxySettingsComponent;
            _adConnectionsComponent = adConnectionsComponent;
            _sharedCredentialsComponent = sharedCredentialsComponent;
        }

        private static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.AutoRemediation");

        /// <summary>
        /// Walks every monitor client once and sends at most one request to each; a
        /// ProtocolException marks that client disconnected and any other exception is logged, so
        /// one failing client does not stop the loop.
        /// </summary>
        public void CheckIfAutoRemediationIsNeeded(WcfDorveTiaClientCollection monitorClients)
        {
            // Nothing runs when proxy settings are unavailable, so the later uses of the proxy
            // collection in this method never see a null collection.
            if (_proxySettingsComponent?.Objects == null) return;

            // The debug dump of proxy settings is best effort; exceptions are swallowed so logging
            // cannot block remediation.
            try
            {
                foreach (var proxySetting in _proxySettingsComponent.Objects)
                {
                    log.DebugFormat("Proxy: Address: {0}, Port: {1}, UserName: {2} AuthMethod: {3}",
                        proxySetting.ProxyAddress, proxySetting.ProxyPort, proxySetting.UserName,
                        proxySetting.AuthenticationScheme);
                }
            }
            catch (Exception)
            {
            }

            foreach (var monitorClient in monitorClients.Values)
            {
                try
                {
                    var request = new MonitorStatusRowRequest();
                    var response = monitorClient.GetMonitorStatusRow(request);

                    // A client that returns no status row is skipped without touching its throttle
                    // entry.
                    if (response == null) continue;

                    // A client that meets no remediation condition and reports no credential sync
                    // error gets its throttle entry cleared; a credential sync error alone is
                    // enough to proceed.
                    if (!OptionalAutoRemediationConditions(monitorClient, response))
                    {
                        if (!monitorClient.ErrorsBuffer.HasCredsSyncError)
                        {
                            if (_sameClientTimestamps.ContainsKey(monitorClient.ClientId))
                            {
                                _sameClientTimestamps.Remove(monitorClient.ClientId);
                            }
                            continue;
                        }
                    }

                    // Example: a client remediated 40 seconds ago gives 0.67 minutes, below the
                    // 1-minute gap, so it is skipped on this pass.
                    if (IsClientWaitingForTimeToElapse(monitorClient.ClientId))
                        continue;

                    // Proxy settings are grouped by site id, with a null id becoming the empty
                    // key, and only the first setting of each group is mapped; lookups on the
                    // resulting dictionary ignore case.
                    var autoRemediationRequest = new AutoRemediationRequest
                    {
                        OrgId = ZalriVioSession.Current.OrganizationContext.Organization.OrganizationId,
                        MonitorDomainIdentities = _adConnectionsComponent.Objects.Select(x => x.ToMonitorDomainIdentity()).ToList(),
                        ProxySettingsBySite = _proxySettingsComponent.Objects.GroupBy(p => p.ResourceId ?? string.Empty)
                            .ToDictionary(k => k.Key, k => k.First().Map(), StringComparer.OrdinalIgnoreCase),
                        SiteId = monitorClient.ClientConfig.ClusterSite,
                        ConsoleId = GetConsoleId()
                    };

                    // The AD connection and site proxy credentials are attached only when their
                    // keychain timestamps match the shared-credentials timestamps.
                    autoRemediationRequest.MonitorKeyChainItems =
                        GetMonitorKeyChainItems(
                            _adConnectionsComponent.Objects,
                            _adConnectionsComponent.PrimaryAdConnection, 
                            _proxySettingsComponent.Objects,
                            monitorClient.DomainFQDN,
                            autoRemediationRequest.SiteId);
                    // Adds the credentials the monitor reported as failing to sync, limited to
                    // those still current in the keychain.
                    autoRemediationRequest.UpToDateFailedToSyncCreds = GetFailedToSyncCreds(response);

                    monitorClient.AutoRemediate(autoRemediationRequest);

                    // The timestamp is written only after AutoRemediate returns, so a request that
                    // throws leaves the client eligible on the next pass.
                    _sameClientTimestamps[monitorClient.ClientId] = DateTime.Now;
                }
                catch (ProtocolException)
                {
                    // A protocol-level WCF failure marks the client disconnected instead of being
                    // logged as a remediation error.
                    log.Info($"event_name=markingClientAsDisconnected fqdn={monitorClient.ServerFQDN}");
                    monitorClient.MarkAsDisconnected();
                }
                catch (Exception e)
                {
                    log.Error("Error on perform auto remediation on monitor.", e);
                }
            }
        }

        /// <summary>
        /// Builds a key=value identification string for the console machine, user and signed-in
        /// account; a missing account or email leaves cu_account empty, and any exception yields an
        /// empty string.
        /// </summary>
        private string GetConsoleId()
        {
            try
            {
                return $"computer=\"{Environment.MachineName}\" user=\"{Environment.UserName}\" cu_account={ZalriVioSession.Current?.AccountContext?.Account?.Email}";
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the ids from the status row's failed-to-sync list that resolve to a keychain
        /// item whose timestamp still matches the shared-credentials component; the keychain
        /// dictionary is built before the guards, so it is read even when the response has no sync
        /// error.
        /// </summary>
        private IEnumerable<MonitorKeyChainItem> GetFailedToSyncCreds(MonitorStatusRowResponse monitorStatusRowResponse)
        {
            var results = new List<MonitorKeyChainItem>();
            // Here the password filter runs on the monitor-shared chain before the union, so a
            // monitor-shared item without a password is dropped and a shared-chain item with the
            // same key can take its place; Union keeps the first item seen for each key.
            var keychainItems = KeyChainFactory.MonitorSharedChain.GetItems()
                .Where(i => i.HasPassword)
                .Union(KeyChainFactory.SharedChain.GetItems(), new KeyChainByKeyEqualityComparer())
                .Select(i => new MonitorKeyChainItem(i))
                .ToDictionary(
                    k => k.KeyChainId,
                    v => v);

            if (monitorStatusRowResponse?.MonitorErrorsInfo == null) return results;
            if (!monitorStatusRowResponse.MonitorErrorsInfo.HasCredsSyncError) return results;
            if (monitorStatusRowResponse.MonitorErrorsInfo.FailedToSyncCreds == null) return results;
            if (monitorStatusRowResponse.MonitorErrorsInfo.FailedToSyncCreds.Count <= 0) return results;
            foreach (var itemId in monitorStatusRowResponse.MonitorErrorsInfo.FailedToSyncCreds)
            {
                // Ids with no keychain entry are ignored rather than reported.
                if (!keychainItems.TryGetValue(itemId, out MonitorKeyChainItem item)) continue;
                if (!IsClientWaitingForTimeToElapse(item.KeyChainId, keychainItems)) continue;
                results.Add(item);
            }
            return results;
        }

        /// <summary>
        /// True when the client is disconnected with a failed task, or whenever the monitor reports
        /// no connection to configurations.
        /// </summary>
        private bool OptionalAutoRemediationConditions(WcfDorveTiaClientManager monitorClient, MonitorStatusRowResponse monitorStatusRowResponse)
        {
            if (OptionalCondition_RunningAsTask_And_TaskFailed(monitorClient, monitorStatusRowResponse)) return true;
            if (OptionalCondition_NoAdconfig_And_NotMspMode_And_FailedCommunication(monitorClient, monitorStatusRowResponse)) return true;
            return OptionalCondition_NoAdconfig_And_NotMspMode(monitorStatusRowResponse);
        }

        /// <summary>
        /// Needs both the console-side Disconnected state and the RunningAsTaskAndTaskFailed bit in
        /// the monitor's error flags.
        /// </summary>
        private static bool OptionalCondition_RunningAsTask_And_TaskFailed(WcfDorveTiaClientManager monitorClient, MonitorStatusRowResponse monitorStatusRowResponse)
        {
            return  monitorClient.State == eMonitorStatus.Disconnected &&
                    (monitorStatusRowResponse.ErrorFlags & MonitorErrorFlags.RunningAsTaskAndTaskFailed) != 0;
        }

        /// <summary>
        /// Requires an Error or Warning client state, no configuration connection, both the
        /// missing-configuration and failed-communication error bits, and the NoMspMode warning
        /// bit.
        /// </summary>
        private bool OptionalCondition_NoAdconfig_And_NotMspMode_And_FailedCommunication(WcfDorveTiaClientManager monitorClient, MonitorStatusRowResponse monitorStatusRowResponse)
        {
            return (monitorClient.MonitorClientState == eMonitorClientState.Error ||
                    monitorClient.MonitorClientState == eMonitorClientState.Warning) &&
                   !monitorStatusRowResponse.ConnectedToConfigurations &&
                   (monitorStatusRowResponse.ErrorFlags & MonitorErrorFlags.MissingLtaConfiguration) != 0 &&
                   (monitorStatusRowResponse.ErrorFlags & MonitorErrorFlags.LogicMonitorFailsToCommunicateWithZalriVio) != 0 &&
                   (monitorStatusRowResponse.WarningFlags & MonitorWarningFlags.NoMspMode) != 0;
        }

        private static bool OptionalCondition_NoAdconfig_And_NotMspMode(MonitorStatusRowResponse monitorStatusRowResponse)
        {
            return !monitorStatusRowResponse.ConnectedToConfigurations;
        }

        /// <summary>
        /// Per-client throttle check: a client with no entry, never remediated or cleared, is never
        /// waiting.
        /// </summary>
        private bool IsClientWaitingForTimeToElapse(string clientId)
        {         
            if (_sameClientTimestamps.TryGetValue(clientId, out DateTime lastRemediationTimestamp))
            {
                return (DateTime.Now - lastRemediationTimestamp).TotalMinutes < MinutesBetweenRemediations;
            }
            return false;
        }

        /// <summary>
        /// Picks the AD credential first, then adds the proxy credential for the monitor's site.
        /// </summary>
        private IEnumerable<MonitorKeyChainItem> GetMonitorKeyChainItems(
            IEnumerable<ADConnectionModel> configADConnections, 
            ADConnectionModel primaryADConnectionModel, 
            IEnumerable<ProxySettingsModel> configProxySettings, 
            string monitorFQDN, 
            string monitorSiteId)
        {
            // The password filter runs after the union here, so when a monitor-shared item without
            // a password shares a key with a shared-chain item, that key is left out entirely.
            var keychainItemsDictionary = KeyChainFactory.MonitorSharedChain.GetItems()
                .Union(KeyChainFactory.SharedChain.GetItems(), new KeyChainByKeyEqualityComparer())
                .Where(i => i.HasPassword)
                .Select(i => new MonitorKeyChainItem(i))
                .ToDictionary(
                    k => k.KeyChainId,
                    v => v);
            var monitorKeyChainItems = new List<MonitorKeyChainItem>();

            // In MSP mode on a private cloud, the AD connection whose domain FQDN matches the
            // monitor's, ignoring case, supplies the credential; otherwise the primary AD
            // connection does, and with neither the list stays empty.
            if (Login.ServiceMonitorInfo.Provider.GetMetadata().IsMspMode &&
                ZalriVioSession.Current?.IsPrivateCloud == true)
            {
                var pcUsedADConnection = configADConnections.FirstOrDefault(
                    c => string.Compare(c.DomainFQDN, monitorFQDN, true) == 0);
                if (pcUsedADConnection != null)
                {
                    monitorKeyChainItems = GetKeychainItemsUsingConfiguration(pcUsedADConnection, keychainItemsDictionary).ToList();
                }
            }
            else if (primaryADConnectionModel != null)
            {
                monitorKeyChainItems = GetKeychainItemsUsingConfiguration(primaryADConnectionModel, keychainItemsDictionary).ToList();
            }

            if (configProxySettings.Any())
            {
                var proxyCredentials = GetKeychainItemsUsingSiteProxySettings(configProxySettings, keychainItemsDictionary, monitorSiteId).ToList();
                if (proxyCredentials.Any())
                {
                    // Union drops any proxy credential that compares equal to an item already in
                    // the list.
                    monitorKeyChainItems = monitorKeyChainItems.Union(proxyCredentials).ToList();
                }
            }

            return monitorKeyChainItems;
        }
        /// <summary>
        /// Prefers the proxy setting whose site id matches the monitor's site, ignoring case, and
        /// falls back to one with no site id; the first match wins in each case, and a chosen
        /// setting without a credentials key yields nothing.
        /// </summary>
        private IEnumerable<MonitorKeyChainItem> GetKeychainItemsUsingSiteProxySettings(
            IEnumerable<ProxySettingsModel> proxySettingsModels, 
            Dictionary<string, MonitorKeyChainItem> keychainItemsDictionary, 
            string monitorSiteId)
        {
            var proxySettingsForList = proxySettingsModels.Where(
                p => string.Compare(p.ResourceId, monitorSiteId, true) == 0);
            var proxySettingsForNextList = proxySettingsModels.Where(p => p.ResourceId.IsNullOrEmpty());

            ProxySettingsModel proxySettings = proxySettingsForList.FirstOrDefault() ?? proxySettingsForNextList.FirstOrDefault();

            if (proxySettings is null || proxySettings.CredentialsKey.IsNullOrEmpty()) 
                return Enumerable.Empty<MonitorKeyChainItem>();

            return GetKeychainItems(keychainItemsDictionary, new List<string> { proxySettings.CredentialsKey });
        }
        /// <summary>
        /// Keeps only ids that pass the timestamp check, which also requires the id to be in the
        /// dictionary, so the indexer cannot throw; the query is lazy and runs when callers call
        /// ToList.
        /// </summary>
        private IEnumerable<MonitorKeyChainItem> GetKeychainItems(IReadOnlyDictionary<string, MonitorKeyChainItem> keychainItemsDictionary, IEnumerable<string> keychainItems)
        {
            return keychainItems
                .Where(kcItem => IsClientWaitingForTimeToElapse(kcItem, keychainItemsDictionary))
                .Select(kcItem => keychainItemsDictionary[kcItem]);
        }
        /// <summary>
        /// Resolves the single credential id stored on the AD connection.
        /// </summary>
        private IEnumerable<MonitorKeyChainItem> GetKeychainItemsUsingConfiguration(ADConnectionModel adConnectionModel, IReadOnlyDictionary<string, MonitorKeyChainItem> keychainItemsDictionary)
        {
            List<string> keychainItems = new List<string>() { adConnectionModel.CredentialsId };
            return GetKeychainItems(keychainItemsDictionary, keychainItems);
        }
        /// <summary>
        /// Returns true only when the id exists in the keychain dictionary and the
        /// shared-credentials component holds an item with the same key and an equal timestamp; any
        /// missing piece gives false.
        /// </summary>
        private bool IsClientWaitingForTimeToElapse(string keychainId, IReadOnlyDictionary<string, MonitorKeyChainItem> keychainItemsDictionary)
        {
            var credCollection = _sharedCredentialsComponent.Objects;

            if (keychainItemsDictionary.TryGetValue(keychainId, out MonitorKeyChainItem keychainItem))
            {
                // Only the first shared credential with a matching key is compared.
                global::ZalriVio.ConfigurationModels.Models.SharedCredentials.SharedCredentialsItemModel matchingItem = credCollection.FirstOrDefault(c => c.GetKey() == keychainId);
                if (matchingItem != null)
                {
                    return keychainItem.TimeStamp == matchingItem.TimeStamp;
                }
            }
            return false;
        }
    }
}
