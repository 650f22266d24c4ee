/*
 * Merges incoming key chain items with the stored shared credentials, validates them, and writes
 * the result to storage, the local key chain caches and the monitors. UpdateCredentials reads the
 * stored set through ReadCredentials, which fills passwords from the cached key chain. It then
 * checks and applies each incoming item and hands the merged list to WriteCredentials.
 * WriteCredentials diffs that list against the stored models and persists the new state under one
 * timestamp when something changed. It then drops removed keys from the chains, pushes new or
 * changed items to the monitors and asks the copy manager to refresh site-wide credentials. All
 * key chain access goes through the static KeyChainFactory chains, so every instance works on the
 * same cache.
 */
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.CredentialsSync;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Legacy;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using CalnoRix.ZalriVio.Client;

namespace FolderTreeSync
{
    internal class CredentialsWriter : ICredentialsWriter
    {
        private static readonly ILog s_logger = LogManager.GetLogger("CredentialsWriter");
        /// <summary>
        /// Separate logger used only for the debug traces written when items are added to or
        /// removed from the key chain caches.
        /// </summary>
        private static readonly ILog s_vanLogger = LogManager.GetLogger("mspLogger");
        private readonly ISharedCredentialsComponent m_SharedCredentialsComponent;
        private readonly IOrganizationSettingsComponent m_OrganizationSettingsComponent;
        private readonly IIndependentSitesHelper m_IndependentSitesHelper;
        private readonly ICopyCredentialsManager m_CopyCredentialsManager;
        private readonly IMonitorClientsComponent m_MonitorClientsComponent;
        /// <summary>
        /// Used only in the scope check; site validation and monitor selection use the helper's
        /// IsIndependentSiteMode instead.
        /// </summary>
        private readonly bool m_IsIndependentMode;

        /// <summary>
        /// Every component argument is required and throws ArgumentNullException when null; the
        /// flag is stored as given.
        /// </summary>
        public CredentialsWriter(ISharedCredentialsComponent sharedCredentialsComponent,
                                 IOrganizationSettingsComponent organizationSettingsComponent,
                                 IIndependentSitesHelper independentSitesHelper,
                                 ICopyCredentialsManager copyCredentialsManager,
                                 IMonitorClientsComponent monitorClientsComponent,
                                 bool isIndependentMode)
        {
            if (sharedCredentialsComponent == null)
                throw new ArgumentNullException("sharedCredentialsComponent");

            m_SharedCredentialsComponent = sharedCredentialsComponent;
            m_OrganizationSettingsComponent = organizationSettingsComponent ?? throw new ArgumentNullException("organizationSettingsComponent");
            m_IndependentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException("independentSitesHelper");
            m_MonitorClientsComponent = monitorClientsComponent ?? throw new ArgumentNullException("monitorClientsComponent");
            m_CopyCredentialsManager = copyCredentialsManager ?? throw new ArgumentNullException("copyCredentialsManager");
            m_IsIndependentMode = isIndependentMode;
        }

        /// <summary>
        /// Validates the whole batch before writing: any failing item throws
        /// UpdateCredentialsException and WriteCredentials is never reached. Stored keys are merged
        /// in place with KeyChainItem.Update and unknown keys are added. The full merged set is
        /// written, not just the batch, so stored items absent from the batch are kept.
        /// </summary>
        public async Task UpdateCredentials(IReadOnlyCollection<KeyChainItem> keyChainItems)
        {
            var dict = ReadCredentials();
            ISiteMap siteMap = GetSiteMap();
            foreach (var item in keyChainItems)
            {
                if (m_IndependentSitesHelper.IsIndependentSiteMode)
                {
                    // Compared case-insensitively; an item with no site id also fails here,
                    // because Equals with a null argument returns false.
                    if (!m_IndependentSitesHelper.CurrentSiteId.Equals(item.SiteId, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new UpdateCredentialsException("One of the key chain item has inappropriate site", UpdateCredentialsErrorCode.WrongCredentialsSite);
                    }
                }

                // Blank site ids skip the lookup; any other id must resolve in the current site
                // map.
                if (!String.IsNullOrWhiteSpace(item.SiteId))
                {
                    if (siteMap.GetSiteBySiteId(item.SiteId) == null)
                    {
                        throw new UpdateCredentialsException("Key chain item site was not found", UpdateCredentialsErrorCode.WrongCredentialsSite);
                    }
                }

                if (item.IsSSH)
                {
                    if (item.IsCloud)
                        throw new UpdateCredentialsException("Key chain item can not be targeted to cloud and ssh in the same time", UpdateCredentialsErrorCode.WrongKeyChainItemType);
                }
                // Only plain domain credentials, neither cloud nor SSH, require a user domain.
                if (!item.IsCloud && !item.IsSSH)
                {
                    if (String.IsNullOrEmpty(item.UserDomain))
                        throw new UpdateCredentialsException("For non cloud credentials domain must be specified", UpdateCredentialsErrorCode.MissingCredentialsDomain);
                }

                if (string.IsNullOrWhiteSpace(item.FriendlyName))
                {
                    throw new UpdateCredentialsException("Friendly name should not be empty", UpdateCredentialsErrorCode.EmptyFriendlyName);
                }

                // An update may omit the password only when the stored entry already has one; if
                // neither side has it, the item is rejected.
                if (dict.TryGetValue(item.GetKey(), out KeyChainItem keyChainItem))
                {
                    var isPasswordMissing = !keyChainItem.HasPassword && !item.HasPassword;
                    if (isPasswordMissing)
                    {
                        throw new UpdateCredentialsException($"Can not update KeyChainItem {item.FriendlyName} id: {item.Key} because of missing password",
                                                             UpdateCredentialsErrorCode.MonitorPasswordIsMissing);
                    }
                    keyChainItem.Update(item);
                }
                else
                {
                    dict[item.GetKey()] = item;
                }
            }
            // Checked over the merged set with the default case-sensitive comparison. Example:
            // stored key A named "Admin" plus an incoming key B named "Admin" forms a group of two
            // and throws, even though neither item is invalid alone.
            if (dict.GroupBy(x => x.Value.FriendlyName).Any(c => c.Count() > 1))
            {
                throw new UpdateCredentialsException("Friendly name should not be duplicated", UpdateCredentialsErrorCode.FriendlyNameDuplicates);
            }
            // Independent site mode pushes only to the current site's monitors; otherwise every
            // cluster monitor is used.
            var monitors = m_IndependentSitesHelper.IsIndependentSiteMode ? m_MonitorClientsComponent.Model.GetSiteMonitorClientManagers(m_IndependentSitesHelper.CurrentSiteId) : m_MonitorClientsComponent.Model.GetClusterMonitorClientManagers();
            await WriteCredentials(dict.Values.ToList(), monitors);
        }

        /// <summary>
        /// Builds the key-to-item map of stored credentials, returning an empty map when the
        /// component has no objects and skipping null entries. Each item's password is copied from
        /// the cached entry with the same key in the chain chosen by IsShared, when that entry has
        /// one.
        /// </summary>
        public Dictionary<string, KeyChainItem> ReadCredentials()
        {
            var dict = new Dictionary<string, KeyChainItem>();
            var siteNameProvider = GetSiteNameProvider();
            var objects = m_SharedCredentialsComponent.Objects;
            if (objects == null)
                return dict;
            foreach (var item in objects)
            {
                if (item == null)
                    continue;
                var cred = item.ConvertToKeyChainItem();
                cred.SiteName = siteNameProvider.GetSiteNameByID(cred);
                var tmpitem = KeyChain(cred).GetItem(cred.GetKey());
                if (tmpitem != null)
                {
                    if (tmpitem.HasPassword)
                    {
                        cred.Creds.SetPassword(tmpitem.Creds?.GetSecurePassword());
                    }
                }
                // Add throws if two stored objects produce the same key.
                dict.Add(cred.GetKey(), cred);
            }
            return dict;
        }

        /// <summary>
        /// Steps run in a fixed order: diff with key chain updates, persistence, removal of stale
        /// chain entries, monitor push, then the site-wide copy. Any failure is logged and rethrown
        /// unchanged.
        /// </summary>
        public async Task WriteCredentials(IReadOnlyCollection<KeyChainItem> keyChainItems, IReadOnlyCollection<WcfDorveTiaClientManager> monitors)
        {
            try
            {
                // One tick value stamps every new or changed item and the organization's
                // last-update timestamp.
                var timestamp = DateTime.UtcNow.Ticks;

                var itemList = new List<Tuple<KeyChainItem, SharedCredentialsItemModel>>();
                HashSet<string> removedItems;
                bool updateRequired;

                // Starts as the stored state and is rewritten in place by
                // updateCredentialAccounts, so afterwards it holds exactly the state that gets
                // persisted.
                var removedAccounts = m_SharedCredentialsComponent.Objects.ToDictionary(x => x.GetKey(), x => x); // Working copy of all accounts
                // Key snapshot taken before the diff; keys in it but not in the final dictionary
                // are the removed ones.
                removedItems = new HashSet<string>(removedAccounts.Keys); // Set of key ids of all the accounts

                updateCredentialAccounts(
                  keyChainItems.ToDictionary(x => x.GetKey(), y => y), 
                  removedAccounts, 
                  item => item.ToSharedCredentialsItemModel(), // how to transform new account into serialized account 
                  timestamp, 
                  itemList, 
                  out updateRequired); // if there are new, removed or password protected accounts

                // The organization timestamp is submitted before the credentials are replaced.
                // When nothing changed, neither write happens; nothing was removed or recorded
                // then, so the cleanup and push below have no work either.
                if (updateRequired)
                {
                    var update = m_OrganizationSettingsComponent.InitializeUpdate();
                    update.UpdateSharedCredentialsLastUpdateTimestamp(timestamp);
                    await m_OrganizationSettingsComponent.SubmitChanges(update, true, null);

                    await m_SharedCredentialsComponent.ReplaceCurrentStateWith(removedAccounts.Values, false, null, OperationType.ForegroundOperation);
                }

                // remove outdated KC items
                cleanReferencesToRemovedItems(removedItems
                    .Where(x => !removedAccounts.ContainsKey(x))
                    .ToList());

                // Runs after persistence; monitor failures are only logged inside, so they never
                // undo the stored change.
                pushCredentialsToClusterOrSiteMonitor(itemList, monitors);

                // Runs on every call that gets this far, even when nothing changed.
                m_CopyCredentialsManager.UpdateCredentialsThatBelongsToSiteAll();
            }
            catch (Exception ex)
            {
                s_logger.Error($"WriteCredentials failed", ex);
                throw;
            }
        }

        /// <summary>
        /// SharedChain holds shared items, MonitorSharedChain the rest.
        /// </summary>
        private CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChain KeyChain(KeyChainItem item)
        {
            return item.IsShared ? KeyChainFactory.SharedChain : KeyChainFactory.MonitorSharedChain;
        }

        /// <summary>
        /// Update local cache
        /// </summary>
        /// <param name="updateAccounts">A "map" of the new or updated credential accounts that we should update accounts collection</param>
        /// <param name="accounts">A "map" of the current credential accounts that is updated in place</param>
        /// <param name="transformationFunc">Transformation function that converts the local cache format into the format that we update the CredAccounts</param>
        private void updateCredentialAccounts(
            Dictionary<string, KeyChainItem> updateAccounts,
            Dictionary<string, SharedCredentialsItemModel> accounts,
            Func<KeyChainItem, SharedCredentialsItemModel> transformationFunc,
            long timestamp,
            List<Tuple<KeyChainItem, SharedCredentialsItemModel>> itemList,
            out bool updateRequired
        )
        {
            // Three sets drive the diff: stored models missing from the update are removed, and
            // update items missing from storage are added. Stored models whose incoming item has a
            // password are candidates for rewrite. A stored entry whose incoming item has no
            // password keeps its stored model unchanged.
            var removedModels = accounts.Values.Where(item => updateAccounts.ContainsKey(item.GetKey()) == false).ToArray();
            var newItems = updateAccounts.Values.Where(item => accounts.ContainsKey(item.GetKey()) == false).ToArray();
            var passwordModels = accounts.Values.Where(item => updateAccounts.ContainsKey(item.GetKey()) && updateAccounts[item.GetKey()].HasPassword).ToArray();

            // Update is required if any item was removed or added, or any existing item in the update accounts has a password
            updateRequired = removedModels.Any() || newItems.Any() || passwordModels.Any();

            // Example: stored {A,B}, update {B,C}, B with a password. A is removed and C is added.
            // B is rewritten only if it differs from its cached chain entry; updateRequired is
            // true even when B turns out unchanged.
            removedModels.ForEach(item => accounts.Remove(item.GetKey()));

            foreach (KeyChainItem item in newItems)
            {
                item.TimeStamp = timestamp;

                SharedCredentialsItemModel model = transformationFunc(item);

                // The model is stored either way; only the local key chain copy depends on scope.
                if (ShouldAddToKeyChain(item))
                {
                    AddKeyChainItemToKeysChain(item);
                }

                accounts.Add(model.GetKey(), model);
                // Paired with its model for the monitor push and for stamping the monitor id
                // later.
                itemList.Add(Tuple.Create(item, model));
            }

            foreach (SharedCredentialsItemModel current in passwordModels)
            {
                // Looked up in the chain the stored model says it was cached in.
                KeyChainItem cachedItem = getKeyChainItempByIsSharedAndKey(current.IsShared, current.Key);
                KeyChainItem item = updateAccounts[current.GetKey()];
                // Runs before the equality check, so an item whose IsShared changed leaves the
                // other chain even if it is then skipped as unchanged.
                cleanReferencesToRemovedItems(item);
                // Items equal to their cached copy are neither rewritten nor pushed.
                if (cachedItem != null && KeyChainItem.Equals(cachedItem, item))
                {
                    continue;
                }

                item.TimeStamp = timestamp;

                SharedCredentialsItemModel model = transformationFunc(item);
                // Ordinal comparison of plain passwords; with no cached item it is true unless the
                // new password is also null.
                model.IsPasswordChanged = !string.Equals(item.Creds?.GetPlainPassword(), cachedItem?.Creds?.GetPlainPassword(), StringComparison.Ordinal);

                accounts[model.GetKey()] = model;
                itemList.Add(Tuple.Create(item, model));

                if (ShouldAddToKeyChain(item))
                {
                    AddKeyChainItemToKeysChain(item);
                }
            }
        }

        
        /// <summary>
        /// Sends the recorded items in one request to every monitor, limited to in-scope sites not
        /// tied to a deleted site. Returns whether any monitor gave a non-null response. An empty
        /// filtered list returns false without contacting any monitor; per-monitor errors are
        /// logged and the loop continues.
        /// </summary>
        private bool pushCredentialsToClusterOrSiteMonitor(
            List<Tuple<KeyChainItem, SharedCredentialsItemModel>> itemList, 
            IReadOnlyCollection<WcfDorveTiaClientManager> monitors)
        {
            bool result = false;
            itemList = itemList?.Where(item =>
                IsSiteBelongsToOrganizationScope(item.Item1.SiteId) && item.Item1.IsAssociatedWithDeletedSite == false).ToList();
            if (itemList?.Count > 0 == false)
            {
                return result;
            }

            try
            {
                var resolveCredentialsRequest = new ResolveCredentialsRequest()
                {
                    MonitorKeyChainItems = new System.Collections.ObjectModel.Collection<MonitorKeyChainItem>(itemList
                        .Select(x => new MonitorKeyChainItem(x.Item1)).ToList()),
                    Origin = "NormalSync"
                };
                string monitorId = null;
                foreach (var monitor in monitors)
                {
                    try
                    {
                        if (monitor.ResolveCredentials(resolveCredentialsRequest) != null)
                        {
                            // Each success overwrites monitorId, so it ends as the ClientId of the
                            // last monitor that answered, or null if none did.
                            monitorId = monitor.ClientId;
                            result = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        s_logger.Error($"Failed to resolve dirty credentials on monitor {monitor.ServerFQDN}", ex);
                    }
                }

                // Every pushed model gets that id, null included.
                itemList.Select(x => x.Item2).ForEach(x => x.WithMonitorId(monitorId));
            }
            catch (Exception ex)
            {
                s_logger.Error($"Failed to push credentials to the monitors ", ex);
            }

            return result;
        }

        /// <summary>
        /// Shared items are always cached; others only when in scope and not associated with a
        /// deleted site.
        /// </summary>
        private bool ShouldAddToKeyChain(KeyChainItem item)
        {
            if (item.IsShared)
            {
                return true;
            }
            return IsSiteBelongsToOrganizationScope(item.SiteId) && !item.IsAssociatedWithDeletedSite;
        }

        private bool IsSiteBelongsToOrganizationScope(string siteId)
        {
            return SiteMap.IsInScope(siteId, m_IsIndependentMode);
        }

        private void AddKeyChainItemToKeysChain(KeyChainItem item)
        {
            // A missing chain makes the add a no-op, but the debug line is still written.
            if (item.IsShared)
            {
                KeyChainFactory.SharedChain?.AddOrEditItem(item);
                s_vanLogger.Debug($"For QA: Creds were update in SharedChain cache. FriendlyName={item.FriendlyName} UserDomain={item.UserDomain} SiteId={item.SiteId} IsAssociatedWithDeletedSite={item.IsAssociatedWithDeletedSite} ");
            }
            else
            {
                KeyChainFactory.MonitorSharedChain?.AddOrEditItem(item);
                s_vanLogger.Debug($"For QA: Creds were update in MonitorSharedChain cache. FriendlyName={item.FriendlyName} UserDomain={item.UserDomain} SiteId={item.SiteId} IsAssociatedWithDeletedSite={item.IsAssociatedWithDeletedSite} ");
            }
        }

        /// <summary>
        /// Unlike the add path, these lookups expect both chains to exist.
        /// </summary>
        private KeyChainItem getKeyChainItempByIsSharedAndKey(bool isShared, string key)
        {
            if (isShared)
            {
                return KeyChainFactory.SharedChain.GetItem(key);
            }
            return KeyChainFactory.MonitorSharedChain.GetItem(key);
        }

        /// <summary>
        /// Removes the item, found by Key, from the chain opposite to its IsShared flag; the chain
        /// matching its flag is left alone.
        /// </summary>
        private void cleanReferencesToRemovedItems(KeyChainItem item)
        {
            if (item.IsShared)
            {
                if (KeyChainFactory.MonitorSharedChain.FindKeyChainItemByKey(item.Key) != null)
                {
                    KeyChainFactory.MonitorSharedChain.RemoveItem(item);
                    s_vanLogger.Debug($"For QA: Creds were removed from MonitorChain cache. FriendlyName={item.FriendlyName} UserDomain={item.UserDomain} SiteId={item.SiteId} IsAssociatedWithDeletedSite={item.IsAssociatedWithDeletedSite}");
                }
            }
            if (!item.IsShared)
            {
                if (KeyChainFactory.SharedChain.FindKeyChainItemByKey(item.Key) != null)
                {
                    KeyChainFactory.SharedChain.RemoveItem(item);
                    s_vanLogger.Debug($"For QA: Creds were removed from SharedChain cache. FriendlyName={item.FriendlyName} UserDomain={item.UserDomain} SiteId={item.SiteId} IsAssociatedWithDeletedSite={item.IsAssociatedWithDeletedSite}");
                }
            }
        }

        /// <summary>
        /// For each removed key, deletes any matching entry from PrimaryChain and SharedChain,
        /// skipping a missing chain or absent key.
        /// </summary>
        private static void cleanReferencesToRemovedItems(IEnumerable<string> removedItems)
        {
            foreach (var item in removedItems)
            {
                var primaryChain = KeyChainFactory.PrimaryChain;
                var itemToRemoveFromShrared = primaryChain?.FindKeyChainItemByKey(item);
                if (itemToRemoveFromShrared != null)
                {
                    primaryChain.RemoveItem(itemToRemoveFromShrared);
                }

                var sharedChain = KeyChainFactory.SharedChain;
                var itemToRemoveFromMonitorShared = sharedChain?.FindKeyChainItemByKey(item);
                if (itemToRemoveFromMonitorShared != null)
                {
                    sharedChain.RemoveItem(itemToRemoveFromMonitorShared);
                }
            }
        }

        private ISiteNameProvider GetSiteNameProvider()
        {
            return new SiteNameProvider(GetSiteMap());
        }

        /// <summary>
        /// Resolved from the service locator on every call, so each read sees the current site map.
        /// </summary>
        private ISiteMap GetSiteMap()
        {
            return ServiceDirector.GetService<CalnoRix.ZalriVio.Client.Interfaces.ISiteMap>();
        }
    }
}
