/*
 * Reconciles an incoming set of key chain items with the stored shared-credential models and with
 * the in-memory shared and monitor key chains, and also reads them back out. ReadCredentials turns
 * each stored model into a key chain item, fills in its site name and takes its password from the
 * chain the item belongs to. WriteCredentials compares incoming items with stored models by key
 * and updates the chains for in-scope items. It then sends new and changed items to the monitors
 * and saves the model set only when that comparison or a monitor reply reports a change. A small
 * extension at the end copies a filter into its data form.
 */
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using log4net;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Legacy;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.CredentialsSync;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.Credentials
{
    /// <summary>
    /// The _isPrimaryTenant flag decides which sites SiteMap.IsInScope treats as belonging to this
    /// tenant, both for chain updates and for monitor notification.
    /// </summary>
    internal class CredentialsWriter : ICredentialsWriter
    {
        private static readonly ILog _log = LogManager.GetLogger("CredentialsWriter");
        /// <summary>
        /// Receives a debug trace each time a chain cache entry is added, edited or removed.
        /// </summary>
        private static readonly ILog _mspLog = LogManager.GetLogger("mspLogger");

        private readonly ISharedCredentialsComponent _sharedCredentialsComponent;
        private readonly IOrganizationSettingsComponent _organizationSettingsComponent;
        private readonly IIndependentSitesHelper _independentSitesHelper;
        private readonly ICopyCredentialsManager _copyCredentialsManager;
        private readonly IMonitorClientsComponent _monitorClientsComponent;
        private readonly bool _isPrimaryTenant;

        /// <summary>
        /// Every component argument is required, and a null one throws ArgumentNullException; the
        /// tenant flag is stored as given.
        /// </summary>
        public CredentialsWriter(ISharedCredentialsComponent sharedCredentialsComponent,
            IOrganizationSettingsComponent organizationSettingsComponent,
            IIndependentSitesHelper independentSitesHelper,
            ICopyCredentialsManager copyCredentialsManager,
            IMonitorClientsComponent monitorClientsComponent,
            bool isPrimaryTenant)
        {
            _sharedCredentialsComponent = sharedCredentialsComponent ?? throw new ArgumentNullException(nameof(sharedCredentialsComponent));
            _organizationSettingsComponent = organizationSettingsComponent ?? throw new ArgumentNullException(nameof(organizationSettingsComponent));
            _independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
            _monitorClientsComponent = monitorClientsComponent ?? throw new ArgumentNullException(nameof(monitorClientsComponent));
            _copyCredentialsManager = copyCredentialsManager ?? throw new ArgumentNullException(nameof(copyCredentialsManager));
            _isPrimaryTenant = isPrimaryTenant;
        }

        /// <summary>
        /// Hands the items straight to the component on a thread-pool task, with no comparison,
        /// chain update or monitor call, unlike WriteCredentials.
        /// </summary>
        public Task UpdateCredentials(IReadOnlyCollection<KeyChainItem> keyChainItems)
        {
            return Task.Run(async () =>
            {
                await _sharedCredentialsComponent.UpdateCredentials(keyChainItems);
            });
        }

        /// <summary>
        /// Builds a map keyed by GetKey. A null Objects collection yields an empty map, and null
        /// models are skipped. Two models with the same key make Add throw ArgumentException.
        /// </summary>
        public Dictionary<string, KeyChainItem> ReadCredentials()
        {
            var credentials = new Dictionary<string, KeyChainItem>();
            var siteNameProvider = GetSiteNameProvider();

            var sharedCredentialsModels = _sharedCredentialsComponent.Objects;
            foreach (var sharedCredentialsModel in sharedCredentialsModels ?? Enumerable.Empty<SharedCredentialsItemModel>())
            {
                if (sharedCredentialsModel is null)
                    continue;

                var sharedCredential = sharedCredentialsModel.ConvertToKeyChainItem();
                // The site name comes from a provider built fresh for this call over the site map
                // service.
                sharedCredential.SiteName = siteNameProvider.GetSiteNameByID(sharedCredential);
                // The password is taken from a chain, not from the model: shared items read from
                // SharedChain, others from MonitorSharedChain. With no chain entry, or an entry
                // without a password, the item keeps what the conversion gave it.
                var chain = GetChain(sharedCredential);
                var chainItem = chain.GetItem(sharedCredential.GetKey());
                if (chainItem != null)
                {
                    if (chainItem.HasPassword)
                        sharedCredential.Creds.SetPassword(chainItem.Creds?.GetSecurePassword());
                }

                credentials.Add(sharedCredential.GetKey(), sharedCredential);
            }
            return credentials;
        }

        /// <summary>
        /// Runs on a thread-pool task, so an exception such as duplicate keys in keyChainItems
        /// (ToDictionary throws ArgumentException) surfaces as a faulted task.
        /// </summary>
        public Task WriteCredentials(IReadOnlyCollection<KeyChainItem> keyChainItems, IReadOnlyCollection<WcfDorveTiaClientManager> monitors)
        {
            return Task.Run(async () =>
            {
                // One UTC tick value stamps every new and modified item in this write, so they all
                // carry the same TimeStamp.
                var currentTime = DateTimeOffset.UtcNow.Ticks;
                var credentialsList = keyChainItems.ToDictionary(k => k.GetKey());
                var sharedCredentialsList = _sharedCredentialsComponent.Objects.ToDictionary(m => m.GetKey(), m => m);
                // Receives each (incoming item, model) pair that UpdateSharedCreds adds or
                // replaces, for the monitor notification that follows.
                var syncChanges = new List<Tuple<KeyChainItem, SharedCredentialsItemModel>>();

                UpdateSharedCreds(credentialsList, sharedCredentialsList, (k) => k.ToSharedCredentialsItemModel(), currentTime, syncChanges, out var hasChanges);
                // The notification is evaluated first, so it runs even when the comparison already
                // found changes; a non-null reply from any monitor also forces the save.
                hasChanges = NotifyAndResolveMofifiedCredentials(syncChanges, monitors) || hasChanges;

                if (hasChanges)
                {
                    // Passes the complete model map after deletions, additions and replacements,
                    // not only the changed entries.
                    await _sharedCredentialsComponent.UpdateCredentials(sharedCredentialsList.Values.ToList());
                }
            });
        }

        # region private methodes

        /// <summary>
        /// Chooses the chain by IsShared: SharedChain for shared items, MonitorSharedChain
        /// otherwise.
        /// </summary>
        private KeyChain GetChain(KeyChainItem credential)
        {
            return credential.IsShared
                ? KeyChainFactory.SharedChain
                : KeyChainFactory.MonitorSharedChain;
        }

        /// <summary>
        /// Mutates sharedCredentialsList in place so it becomes the model set to save, and appends
        /// to syncChanges. Keys only in the stored map are deleted, keys only in the incoming map
        /// are new, and keys in both whose incoming item has a password are candidates for
        /// modification. hasChanges is true whenever any of the three sets is non-empty, so a
        /// candidate that later compares equal to its chain entry still counts as a change.
        /// </summary>
        private void UpdateSharedCreds(Dictionary<string, KeyChainItem> credentialsList,
            Dictionary<string, SharedCredentialsItemModel> sharedCredentialsList,
            Func<KeyChainItem, SharedCredentialsItemModel> convertFunc,
            long currentTime,
            List<Tuple<KeyChainItem, SharedCredentialsItemModel>> syncChanges,
            out bool hasChanges)
        {
            var deletedCredentials = sharedCredentialsList.Values.Where(v => !credentialsList.ContainsKey(v.GetKey())).ToArray();
            var newCredentials = credentialsList.Values.Where(v => !sharedCredentialsList.ContainsKey(v.GetKey())).ToArray();
            var modifiedCredentials = sharedCredentialsList.Values.Where(c => credentialsList.ContainsKey(c.GetKey()) && credentialsList[c.GetKey()].HasPassword).ToArray();
            hasChanges = deletedCredentials.Any() || newCredentials.Any() || modifiedCredentials.Any();

            deletedCredentials.ForEach(c => sharedCredentialsList.Remove(c.GetKey()));

            foreach (var newCredential in newCredentials)
            {
                // The stamp goes on the incoming item before conversion, so the new model is built
                // from the stamped item.
                newCredential.TimeStamp = currentTime;
                var newSharedCred = convertFunc(newCredential);
                // Only in-scope items are written to the chains; out-of-scope ones still enter the
                // stored map and syncChanges.
                if (ShouldSyncWithTenants(newCredential))
                    UpdateOtherTenantsCache(newCredential);

                sharedCredentialsList.Add(newSharedCred.GetKey(), newSharedCred);
                syncChanges.Add(Tuple.Create(newCredential, newSharedCred));
            }

            foreach (var modifiedCredentialsEntry in modifiedCredentials)
            {
                // Fetches the current chain entry using the stored model's IsShared and Key; the
                // result may be null.
                var sharedCredential = GetChain(modifiedCredentialsEntry.IsShared, modifiedCredentialsEntry.Key);
                // Runs for every candidate, including one that turns out unchanged, dropping the
                // incoming item from the chain opposite its IsShared flag.
                RemoveFromOtherTenantsCache(credentialsList[modifiedCredentialsEntry.GetKey()]);
                // A candidate is skipped unless there is no chain entry or KeyChainItem.Equals
                // reports a difference.
                if (sharedCredential is null || !KeyChainItem.Equals(sharedCredential, credentialsList[modifiedCredentialsEntry.GetKey()]))
                {
                    credentialsList[modifiedCredentialsEntry.GetKey()].TimeStamp = currentTime;
                    var updatedCredential = convertFunc(credentialsList[modifiedCredentialsEntry.GetKey()]);
                    // Compares plain passwords ordinally. With no chain entry the other side is
                    // null, so a candidate with a non-null password is flagged as changed.
                    updatedCredential.IsPasswordChanged = !string.Equals(credentialsList[modifiedCredentialsEntry.GetKey()].Creds?.GetPlainPassword(),
                            sharedCredential?.Creds?.GetPlainPassword(),
                            StringComparison.Ordinal);
                    // The indexer replaces the stored model under its key.
                    sharedCredentialsList[updatedCredential.GetKey()] = updatedCredential;
                    syncChanges.Add(Tuple.Create(credentialsList[modifiedCredentialsEntry.GetKey()], updatedCredential));

                    if (ShouldSyncWithTenants(credentialsList[modifiedCredentialsEntry.GetKey()]))
                        UpdateOtherTenantsCache(credentialsList[modifiedCredentialsEntry.GetKey()]);
                }
            }
        }

        /// <summary>
        /// Sends the in-scope changes whose site is not deleted to every monitor in one request. A
        /// monitor that throws is logged and the loop continues. Each non-null reply sets the
        /// result to true and records that monitor's ClientId, so when several reply the last one
        /// wins. If no change qualifies, no monitor is called and false is returned.
        /// </summary>
        private bool NotifyAndResolveMofifiedCredentials(List<Tuple<KeyChainItem, SharedCredentialsItemModel>> syncChanges, IReadOnlyCollection<WcfDorveTiaClientManager> monitors)
        {
            // A null syncChanges makes the filtered list null, and the lifted comparison null > 0
            // is false, so nothing is sent.
            var modifiedCredentials = syncChanges != null ? syncChanges.Where(delta => SiteMap.IsInScope(delta.Item1.SiteId, _isPrimaryTenant) && !delta.Item1.IsAssociatedWithDeletedSite).ToList() : null;
            bool hasChanges = false;

            if (modifiedCredentials?.Count > 0)
            {
                try
                {
                    var resolveCredentialsRequest = new ResolveCredentialsRequest()
                    {
                        MonitorKeyChainItems = new System.Collections.ObjectModel.Collection<MonitorKeyChainItem>(modifiedCredentials.Select(delta => new MonitorKeyChainItem(delta.Item1)).ToList()),
                        Origin = "NormalSync",
                    };

                    string resolveCredentialsDirtyMonitor = null;

                    foreach (var monitor in monitors)
                    {
                        try
                        {
                            var response = monitor.ResolveCredentials(resolveCredentialsRequest);
                            if (response != null)
                            {
                                resolveCredentialsDirtyMonitor = monitor.ClientId;
                                hasChanges = true;
                            }
                        }
                        catch (Exception e)
                        {
                            _log.Error($"Failed to resolve dirty credentials on monitor {monitor.ServerFQDN}", e);
                        }
                    }

                    // Every qualifying model gets WithMonitorId with the recorded id, which is
                    // still null when no monitor replied.
                    modifiedCredentials.Select(delta => delta.Item2).ForEach(c => c.WithMonitorId(resolveCredentialsDirtyMonitor));
                }
                catch (Exception e)
                {
                    // Catches failures outside the per-monitor calls; a failure after the loop
                    // keeps the result already set.
                    _log.Error("Failed to push credentials to the monitors ", e);
                }
            }

            return hasChanges;
        }

        /// <summary>
        /// Shared items always qualify; others need a site in scope for this tenant and no link to
        /// a deleted site.
        /// </summary>
        private bool ShouldSyncWithTenants(KeyChainItem credential)
        {
            var isCredentialInScope = credential.IsShared || (SiteMap.IsInScope(credential.SiteId, _isPrimaryTenant) && !credential.IsAssociatedWithDeletedSite);
            return isCredentialInScope;
        }

        /// <summary>
        /// Adds or edits the item in the chain matching IsShared; if the factory returns a null
        /// chain, the update is skipped.
        /// </summary>
        private static void UpdateOtherTenantsCache(KeyChainItem credential)
        {
            if (credential.IsShared)
            {
                KeyChainFactory.SharedChain?.AddOrEditItem(credential);
                _mspLog.Debug($"For QA: Creds were update in SharedChain cache. FriendlyName={credential.FriendlyName} UserDomain={credential.UserDomain} SiteId={credential.SiteId} IsAssociatedWithDeletedSite={credential.IsAssociatedWithDeletedSite} ");
            }
            else
            {
                KeyChainFactory.MonitorSharedChain?.AddOrEditItem(credential);
                _mspLog.Debug($"For QA: Creds were update in MonitorSharedChain cache. FriendlyName={credential.FriendlyName} UserDomain={credential.UserDomain} SiteId={credential.SiteId} IsAssociatedWithDeletedSite={credential.IsAssociatedWithDeletedSite} ");
            }
        }

        /// <summary>
        /// Returns the item, not the chain, that GetItem finds under credentialKey in the chain
        /// matching isShared.
        /// </summary>
        private static KeyChainItem GetChain(bool isShared, string credentialKey)
        {
            return isShared
                ? KeyChainFactory.SharedChain.GetItem(credentialKey)
                : KeyChainFactory.MonitorSharedChain.GetItem(credentialKey);
        }

        /// <summary>
        /// Removes the item from the chain opposite its IsShared flag when that chain holds an
        /// entry with its Key; the chain matching the flag is left alone.
        /// </summary>
        private void RemoveFromOtherTenantsCache(KeyChainItem credential)
        {
            if (credential.IsShared
                && KeyChainFactory.MonitorSharedChain.FindKeyChainItemByKey(credential.Key) != null)
            {
                KeyChainFactory.MonitorSharedChain.RemoveItem(credential);
                _mspLog.Debug($"For QA: Creds were removed from MonitorChain cache. FriendlyName={credential.FriendlyName} UserDomain={credential.UserDomain} SiteId={credential.SiteId} IsAssociatedWithDeletedSite={credential.IsAssociatedWithDeletedSite}");
            }
            if (!credential.IsShared
                && KeyChainFactory.SharedChain.FindKeyChainItemByKey(credential.Key) != null)
            {
                KeyChainFactory.SharedChain.RemoveItem(credential);
                _mspLog.Debug($"For QA: Creds were removed from SharedChain cache. FriendlyName={credential.FriendlyName} UserDomain={credential.UserDomain} SiteId={credential.SiteId} IsAssociatedWithDeletedSite={credential.IsAssociatedWithDeletedSite}");
            }
        }

        /// <summary>
        /// Builds a new provider on each call over the ISiteMap resolved from ServiceDirector.
        /// </summary>
        private ISiteNameProvider GetSiteNameProvider()
        {
            return new SiteNameProvider(GetSiteMap());
        }

        private ISiteMap GetSiteMap()
        {
            return ServiceDirector.GetService<ISiteMap>();
        }

        # endregion private methodes
    }

    /// <summary>
    /// Copies FilterType and Filter into a new data object; only these two values are set.
    /// </summary>
    internal static class ObviNexCollectionFilterExtension
    {
        public static Hypervisors.ObviNex.ObviNexCollectionFilterData ToObviNexCollectionFilterData(this ObviNexCollectionFilter obviNexCollectionFilter)
        {
            var obviNexCollectionFilterModel = new Hypervisors.ObviNex.ObviNexCollectionFilterData();
            obviNexCollectionFilterModel.FilterType = obviNexCollectionFilter.FilterType;
            obviNexCollectionFilterModel.Filter = obviNexCollectionFilter.Filter;

            return obviNexCollectionFilterModel;
        }
    }
}
