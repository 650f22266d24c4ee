/*
 * Handles several monitor-side operations for the service listener. It reads disconnected-agent
 * FQDNs for a site from the cluster's runtime tables one page at a time. It filters monitor
 * settings by site and caches them, and stores registry values protected with machine-scoped
 * DPAPI. It promotes the domain identity that matches the computer's domain to primary and can
 * mark an installation online. It applies or removes keychain items on the primary or shared chain
 * and rebinds matching AD connections in the domain cache. It also validates credentials and
 * gathers shared credentials, falling back to a keychain lookup.
 */
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using CalnoRix.Security;
using System.DirectoryServices.ActiveDirectory;
using System.Security.Cryptography;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using ZalriVio.ClusterMonitor.RemoteDataAccess.Shared;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.ADConnections;
using ZalriVio.ClusterMonitor.Shared;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client.Login
{
    public partial class ServiceMonitorListener : IDisposable
    {
        #region Gateway Operations

        public OutboundDisconnectedSourcesResponse GetOutboundDisconnectedSources(string siteId)
        {
            try
            {
                IClusterController clusterController = ServiceDirector.GetService<IClusterController>();
                var advancedSettings = ServiceDirector.GetService<IAdvancedSettingsComponent>();
                var localNode = clusterController.Cluster.LocalNode;
                // The guard passes when advanced settings report MSA mode; a null settings
                // component or null Object counts as not MSA, and in that case the site must have
                // at least one cluster node or the call fails.
                if (!(advancedSettings?.Object?.IsMsaMode ?? false)
                    && !clusterController.Cluster.Nodes.GetNodesForSite(siteId).Any())
                    throw new InvalidOperationException(
                        $"Can not query Disconnected agents. Monitor is not in MSA mode and there are no nodes for site:{siteId}");
                // This check runs after the site check, so a site with no nodes outside MSA mode
                // reports that error even when the local node is also missing.
                if (localNode == null)
                    throw new InvalidOperationException("Can not query Disconnected agents. Local node is not initialized");

                var returned = 0;
                var total = 0;
                var sources = new List<OutboundDisconnectedSourcesInfo>();
                // Only the FQDN column of Runtime.DisconnectedAgents is read, filtered with the
                // strContained operator on SiteId, in pages of 10000 rows under a fixed principal
                // context.
                var localQuery = new QueryParams
                {
                    Schema = "Runtime",
                    Table = "DisconnectedAgents",
                    Fields = new[] {new QueryFieldsParams {FieldName = "FQDN"}},
                    Filter = new QueryPredicate
                    {
                        Operator = "strContained",
                        Field = new StringUpdate {PropertyName = "SiteId", Value = siteId, InnerValue = siteId}
                    },
                    UserContext = new PrincipleContext
                    {
                        PrincipleType = ZalriVioPrincipleType.DorveTia,
                        Name = "BelmeZo"
                    },
                    Page = new QueryPageParams
                    {
                        PageSize = 10000
                    }
                };

                // The loop body always runs at least once, and each pass asks for rows starting
                // after those already counted. For example, with Total 25000 the offsets are 0,
                // 10000 and 20000, and the loop ends when returned reaches 25000.
                do
                {
                    localQuery.Page.Offset = returned;
                    var response = localNode.QueryCluster(localQuery);
                    // A null Dataset adds no rows, but Returned and Total are still read from the
                    // same response.
                    sources.AddMany(response.Dataset?.Select(row => new OutboundDisconnectedSourcesInfo(row)).ToList() ??
                                    new List<OutboundDisconnectedSourcesInfo>());

                    returned += response.Response.Returned;
                    // Total is refreshed on every page, so the stop condition follows the most
                    // recent count the cluster reports.
                    total = response.Response.Total;
                } while (returned < total);

                var results = new OutboundDisconnectedSourcesResponse
                {
                    Sources = sources
                };
                return results;
            }
            catch (Exception ex)
            {
                // The error is logged with its full inner chain and rethrown with throw; so
                // callers keep the original exception and stack.
                errorLog.Error(sxDebug.GetRecursiveExceptionInfo(ex));
                throw;
            }
        }
        
        #endregion

        /// <summary>
        /// Works in place: each non-null collection is replaced by a new Collection that holds only
        /// the items passing the site predicate. A null settings object or a null collection is
        /// left as it is.
        /// </summary>
        private void FilterCachedSettings(MonitorCachedSettings cachedSettings)
        {
            if (cachedSettings == null)
            {
                return;
            }

            if (cachedSettings.MonitorKeyChainItems != null)
            {
                cachedSettings.MonitorKeyChainItems = new Collection<MonitorKeyChainItem>(cachedSettings.MonitorKeyChainItems.Where(IsKeyChainItemForSite).ToList());
            }

            if (cachedSettings.AllIdentities != null)
            {
                cachedSettings.AllIdentities = new Collection<MonitorDomainIdentity>(cachedSettings.AllIdentities.Where(IsDomainIdentityForSite).ToList());
            }
        }
        /// <summary>
        /// Settings are filtered before they are stored, so the cache never receives items for
        /// other sites. The body has no await, so the returned task is already complete when the
        /// method returns. Any failure is logged and rethrown wrapped, with the original as inner
        /// exception.
        /// </summary>
        public async Task CacheMonitorSettings(MonitorCachedSettings cachedSettings, bool pendingSetup = false)
        {
            try
            {
                FilterCachedSettings(cachedSettings);

                MonitorCacheService.Provider.SetMonitorCachedSettings(cachedSettings, pendingSetup);
            }
            catch (Exception ex)
            {
                errorLog.Error(sxDebug.GetRecursiveException(ex));
                throw new Exception("Failed to cache monitor settings.", ex);
            }
        }

        /// <summary>
        /// Returns at once if the stored metadata already carries the install mark; otherwise it
        /// starts the monitor login for the installing user.
        /// </summary>
        public void FinalizeInstallation(CompateInstallRequest r)
        {
            var metadata = ServiceMonitorInfo.Provider.GetMetadata();
            if (metadata.InstallMark)
            {
                return;
            }

            Guid userId = Guid.Empty;
            try
            {
                // new Guid throws on a null or malformed string; the empty catch swallows that, so
                // login is raised with Guid.Empty instead.
                userId = new Guid(r.InstallingUser);
            }
            catch
            {
            }

            RaiseStartMonitorLogin(userId, false);
        }

        /// <summary>
        /// A null value writes nothing. Otherwise the bytes are encrypted with DPAPI in
        /// LocalMachine scope and no extra entropy, base64-encoded and stored as a string value
        /// under the CONST_MonitorSvcInfo subkey of HKEY_USERS.
        /// </summary>
        private static void SaveProtectedRegistryValue(string name, byte[] value)
        {
            try
            {
                if (value == null)
                {
                    return;
                }
                using (var key = Microsoft.Win32.Registry.Users.CreateSubKey(CONST_MonitorSvcInfo))
                {
                    var encValue = ProtectedData.Protect(value, null, DataProtectionScope.LocalMachine);
                    // CreateSubKey opens the key or creates it; if it yields null, the conditional
                    // call skips the write without raising an error.
                    key?.SetValue(name, Convert.ToBase64String(encValue), Microsoft.Win32.RegistryValueKind.String);
                }
            }
            catch (Exception ex)
            {
                errorLog.Error($"Error while setting registry value {CONST_MonitorSvcInfo}/{name} \r\n" +
                          $"{sxDebug.GetRecursiveException(ex)}");
                // Failures are logged with the key path and value name, then rethrown wrapped with
                // the original as inner exception.
                throw new Exception("Failed to set Monitor service info.", ex);
            }
        }

        private void PrepareDomainForOnline(MonitorCachedSettings cachedSettings, string primaryDomainIdentityFromCop, MonitorMetadata copMetaData)
        {
            connectionLogger.Debug("Begin to PrepareDataForMspCopAndOnline");

            // Domain.GetComputerDomain throws when the machine is not joined to a domain; that
            // exception is not caught here and reaches the caller.
            string domain = Domain.GetComputerDomain().Name;
            Collection<MonitorDomainIdentity> allIdentities = cachedSettings.AllIdentities;
            MonitorDomainIdentity currentPrimaryDomainIdentity = null;
            MonitorDomainIdentity migratedDomain = null;
            bool migratedDomainKeyChainInstallationMarkAsDone = true;
            string iisAuthAccount = string.Empty;

            // The scan finds the identity whose ComputerDomainFQDN matches the computer's domain,
            // ignoring case, and the identity flagged as primary. It stops as soon as both are
            // found; if the matching identity is itself primary, both variables point to the same
            // object.
            if (allIdentities != null)
            {
                foreach (MonitorDomainIdentity newPrimaryDomainIdentity in allIdentities)
                {
                    if (string.Equals(newPrimaryDomainIdentity.ComputerDomainFQDN, domain, StringComparison.InvariantCultureIgnoreCase))
                    {
                        migratedDomain = newPrimaryDomainIdentity;
                    }

                    if (newPrimaryDomainIdentity.IsPrimary)
                    {
                        currentPrimaryDomainIdentity = newPrimaryDomainIdentity;
                    }

                    if (migratedDomain != null && currentPrimaryDomainIdentity != null)
                    {
                        break;
                    }
                }
            }

            // Without a matching identity, the installation cannot be marked done. With one, the
            // old primary is demoted and the match is promoted, so it stays primary even when it
            // was the old primary. Its FQDN replaces the local copy of
            // primaryDomainIdentityFromCop; the caller's string is not changed.
            if (migratedDomain == null)
            {
                migratedDomainKeyChainInstallationMarkAsDone = false;
            }
            else
            {
                if (currentPrimaryDomainIdentity != null)
                {
                    currentPrimaryDomainIdentity.IsPrimary = false;
                }

                migratedDomain.IsPrimary = true;
                primaryDomainIdentityFromCop = migratedDomain.ComputerDomainFQDN;
            }

            // When the metadata is not yet online, a primary identity is required. The IIS account
            // is resolved from the identity that was primary before any promotion above, not from
            // the matched identity.
            if (!copMetaData.IsOnline)
            {
                if (currentPrimaryDomainIdentity == null)
                {
                    migratedDomainKeyChainInstallationMarkAsDone = false;
                }
                else
                {
                    ResolveIisAuthAccount(cachedSettings, ref iisAuthAccount, currentPrimaryDomainIdentity);
                }
            }

            // Both fields are written to the metadata object every time, but they are persisted
            // only when the block below runs.
            copMetaData.IisAuthAccount = iisAuthAccount;
            copMetaData.PrimaryDomainIdentity = primaryDomainIdentityFromCop;

            // Persisting happens only when the install mark is set and no step cleared the done
            // flag. The metadata is then flipped online, the mark is cleared and both changes are
            // saved together.
            if (copMetaData.InstallMark && migratedDomainKeyChainInstallationMarkAsDone)
            {
                copMetaData.IsOnline = true;
                copMetaData.InstallMark = false;
                ServiceMonitorInfo.Provider.SetServiceMonitorInfo(copMetaData);
            }

            connectionLogger.Debug("Finish to PrepareDataForMspCopAndOnline");
        }

        private void ResolveIisAuthAccount(MonitorCachedSettings cachedSettings, ref string iisAuthAccount, MonitorDomainIdentity currentPrimaryDomainIdentity)
        {
            var keyChainId = currentPrimaryDomainIdentity.KeyChainId;
            if (KeyChainFactory.Instance == null)
            {
                return;
            }

            MonitorKeyChainItem monitorKeyChainItem = cachedSettings.MonitorKeyChainItems.ToList()
                .FirstOrDefault(item => item.KeyChainId == keyChainId);
            if (monitorKeyChainItem != null)
            {
                var userName = monitorKeyChainItem.UserName;
                var userDomain = monitorKeyChainItem.UserDomain;
                iisAuthAccount = userName + "@" + userDomain;
            }
        }

        #region MSA

        /// <summary>
        /// Nothing happens when all four fields already match the requested options. If any one
        /// differs, all four are overwritten on the returned settings object and the options are
        /// passed to the agents manager.
        /// </summary>
        private void ApplyAgentAdvancedSettings(AgentConnectionOptions connectionOptions)
        {
            try
            {
                AgentAdvancedSettings advancedSettings = consoleEngine.ConfigurationManager.GetAgentAdvanceSettings();
                if (advancedSettings.IsActiveMode == connectionOptions.ActiveMode
                    && advancedSettings.UpdatesConcurrency == connectionOptions.Concurrency
                    && advancedSettings.UpdatesIntervalInSec == connectionOptions.Interval
                    && advancedSettings.UpdatesLinuxIntervalInSec == connectionOptions.LinuxInterval)
                {
                    return;
                }

                advancedSettings.IsActiveMode = connectionOptions.ActiveMode;
                advancedSettings.UpdatesConcurrency = connectionOptions.Concurrency;
                advancedSettings.UpdatesIntervalInSec = connectionOptions.Interval;
                advancedSettings.UpdatesLinuxIntervalInSec = connectionOptions.LinuxInterval;
                consoleEngine.GetProvider<IAgentsManager>().ApplyConnectionOptionsChanges(connectionOptions);
            }
            catch (Exception ex)
            {
                errorLog.Error(ex);
                throw new Exception("Error during get advanced settings.", ex);
            }
        }

        /// <summary>
        /// The existing list is cleared before any new entry is added. An empty newConfigList
        /// leaves no automatic export configs, and a failure while adding leaves only the entries
        /// added so far.
        /// </summary>
        private void ReplaceAutomaticExportConfigs(ExportAutomaticConfigList newConfigList)
        {
            var privateConfigADConnections = consoleEngine.ConfigurationManager.PrivateConfig.ExportAutomaticConfigList;
            privateConfigADConnections.Clear();

            foreach (var exportAutomaticConfig in newConfigList.Values)
            {
                privateConfigADConnections.AddSettings(exportAutomaticConfig);
            }
        }

        /// <summary>
        /// Returns the shared chain when sharing is required and the primary chain otherwise.
        /// </summary>
        private KeyChain SelectKeyChain(bool isSharedRequire)
        {
            KeyChain primarychain = KeyChainFactory.PrimaryChain;

            if (isSharedRequire)
            {
                primarychain = KeyChainFactory.SharedChain;
            }

            return primarychain;
        }

        private void ApplyKeyChainItem(MonitorKeyChainItem monitorKeyChainItem)
        {
            var keyChain = SelectKeyChain(monitorKeyChainItem.IsShared);
            ApplyKeyChainItem(monitorKeyChainItem, keyChain);
        }

        /// <summary>
        /// Items that are out of scope for this site map or tied to a deleted site are ignored. A
        /// KeyChainId not yet in the chain is added and the method returns without touching AD
        /// connections. An existing id is edited with a warning logged, and only that path goes on
        /// to rebind the related AD connection.
        /// </summary>
        private void ApplyKeyChainItem(MonitorKeyChainItem monitorKeyChainItem, KeyChain keychain)
        {
            KeyChainItem addKeyChainItem = MonitorKeyChainItem.ConvertToKeyChainItem(monitorKeyChainItem);
            if (!SiteMap.IsInScope(addKeyChainItem.SiteId, consoleEngine.IsMonitor) ||
                addKeyChainItem.IsAssociatedWithDeletedSite)
            {
                return;
            }

            if (keychain.GetItem(monitorKeyChainItem.KeyChainId) == null)
            {
                keychain.AddItem(addKeyChainItem, true);
                connectionLogger.Debug(
                    $"For QA: KeyChain Item was added/edit. FriendlyName={addKeyChainItem.FriendlyName} UserDomain={addKeyChainItem.UserDomain} SiteId={addKeyChainItem.SiteId} IsAssociatedWithDeletedSite={addKeyChainItem.IsAssociatedWithDeletedSite}");
                return;
            }
            else
            {
                errorLog.Warn("SetPrivateSettings:AddOrChangeKeyChainItem:" +
                         monitorKeyChainItem.FriendlyName);
                keychain.AddOrEditItem(addKeyChainItem);
                connectionLogger.Debug(
                    $"For QA: KeyChain Item was added/edit. FriendlyName={addKeyChainItem.FriendlyName} UserDomain={addKeyChainItem.UserDomain} SiteId={addKeyChainItem.SiteId} IsAssociatedWithDeletedSite{addKeyChainItem.IsAssociatedWithDeletedSite}");
            }

            ADConnection adConnection = FindADConnection(addKeyChainItem);
            // An AD connection that is out of scope or tied to a deleted site stops the method
            // before the domain cache is touched.
            if ((adConnection != null &&
                 !SiteMap.IsInScope(adConnection.SiteId, consoleEngine.IsMonitor)) ||
                (adConnection != null && adConnection.IsAssociatedWithDeletedSite))
                return;

            if (adConnection != null)
            {
                // Only domains already initialized in the cache get the updated connection; others
                // are skipped without error.
                if (dsCache.Domains.TryGetInitializedDomain(adConnection.FQDN, out dsDomain ed))
                {
                    ed.SetConnection(adConnection);
                    connectionLogger.Debug(
                        $"For QA: adConnection was set. FriendlyName={adConnection.FriendlyName} FQDN={adConnection.FQDN} SiteId={adConnection.SiteId} IsAssociatedWithDeletedSite={adConnection.IsAssociatedWithDeletedSite}");
                }
            }
        }

        /// <summary>
        /// Removes the item with a warning logged, then rebinds the AD connection that referenced
        /// it in its initialized cached domain, so that domain stops relying on the removed item.
        /// </summary>
        private void RemoveKeyChainItem(KeyChainItem keyChainItem, KeyChain keychain)
        {
            errorLog.Warn("SetPrivateSettings:RemoveKeyChainItem:" + keyChainItem.FriendlyName);
            keychain.RemoveItem(keyChainItem);
            ADConnection adConnection = FindADConnection(keyChainItem);
            if (adConnection != null)
            {
                if (dsCache.Domains.TryGetInitializedDomain(adConnection.FQDN, out dsDomain ed))
                {
                    ed.SetConnection(adConnection);
                }
            }
        }

        /// <summary>
        /// Walks every item of every keychain whose source is msa, wraps each item and flags those
        /// that have an AD connection. Any failure is logged and rethrown wrapped with the original
        /// as inner exception.
        /// </summary>
        private Collection<MonitorKeyChainItem> GetAllKeyChainIdentities()
        {
            try
            {
                Collection<MonitorKeyChainItem> responseKeyChainItems = new Collection<MonitorKeyChainItem>();
                foreach (KeyChain keyChain in
                    KeyChainFactory.Instance.GetKeyChains(KeyChainSource.msa))
                {
                    foreach (KeyChainItem keyChainItem in keyChain.GetItems())
                    {
                        var tempKeyChainItem = new MonitorKeyChainItem(keyChainItem);
                        if (FindADConnection(keyChainItem) != null)
                        {
                            tempKeyChainItem.IsAssociatedToADConnection = true;
                        }

                        if (tempKeyChainItem != null)
                        {
                            responseKeyChainItems.Add(tempKeyChainItem);
                        }
                    }
                }

                return responseKeyChainItems;
            }
            catch (Exception ex)
            {
                errorLog.Error(ex);
                throw new Exception("Error during get all identities.", ex);
            }
        }

        /// <summary>
        /// A null item fails. Items whose UserDomain is "." are accepted without a live check, and
        /// any other domain is validated immediately through the credentials cache.
        /// </summary>
        public void ValidateCreds(KeyChainItem keyChainItem)
        {
            try
            {
                if (keyChainItem == null)
                {
                    throw new Exception("Creds are missing");
                }

                if (keyChainItem.UserDomain != ".")
                {
                    if (!CredentialsCache.ValidateNow(keyChainItem.Creds))
                    {
                        throw new Exception("Credential validation failed");
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the null case, is rethrown as a plain Exception whose
                // message carries the full details. The original exception is not attached as
                // inner exception, so callers cannot test its type.
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Validate Credentials failed.");
                sb.AppendLine(sxDebug.GetRecursiveException(ex));

                // Adds a note when the validation exception reports that the domain was not found.
                if (ex is CredentialValidationException && ((CredentialValidationException)ex).DomainNotFountError)
                {
                    sb.AppendLine("Local users can not be validated.");
                    sb.AppendLine("DomainNotFountError exception was thrown");
                }

                errorLog.Error(sb.ToString());
                throw new Exception(sb.ToString());
            }
        }

        #endregion
        #region IGEL

        /// <summary>
        /// Keys are processed in request order, and each one first goes through
        /// GetSharedCredentials. When that returns no Creds, the keychain item found by
        /// FindMonitorKeyChainItem is used instead. Keys found by neither are left out, so the
        /// response can hold fewer entries than the request has keys.
        /// </summary>
        public GetCredentialsForConsoleResponse GetAllSharedCredentials(GetCredentialsForConsoleRequest request)
        {
            var response = new GetCredentialsForConsoleResponse();
            foreach (string keyChainId in request.CredentialKeys)
            {
                var getSharedCredentialsResponse = GetSharedCredentials(new GetSharedCredentialsRequest
                {
                    KeyChainId = keyChainId,
                    IsMonitorShared = request.IsMonitorShared
                });
                var firstResponse = getSharedCredentialsResponse;
                if (firstResponse.Creds != null)
                {
                    response.Creds.Add(firstResponse.Creds);
                }
                else
                {
                    MonitorKeyChainItem migratedItem = FindMonitorKeyChainItem(keyChainId, request.IsMonitorShared);
                    if (migratedItem != null)
                    {
                        response.Creds.Add(migratedItem);
                    }
                }
            }

            return response;
        }

        #endregion
    }
}
