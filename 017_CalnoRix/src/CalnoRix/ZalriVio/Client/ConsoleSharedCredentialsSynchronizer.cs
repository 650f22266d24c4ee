/*
 * Pulls shared credentials that the console lacks or holds out of date from the monitor cluster
 * and writes them into the local key chain cache. SyncCredentialsFromMonitorCluster compares the
 * incoming models with both local key chains, collects the ones NeedToSync selects, fetches them
 * in one batch through the console credentials store and passes the reply to
 * UpdateKeyChainItemsFromMonitor. Credentials the monitor could not supply are cached without a
 * password and marked as failed, so a later pass retries them. In independent-site mode, site
 * validation keeps only items from the console's own site.
 */
using ZalriVio.ConfigurationModels.Models.GeneralSettings;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Stats.Contracts;
namespace CalnoRix.ZalriVio.Client
{
    public class ConsoleSharedCredentialsSynchronizer : SharedCredentialsSynchronizer
    {
        /// <summary>
        /// Sent to the store as IsMonitorShared; it starts false.
        /// </summary>
        private bool _isMonitorShared = false;

        public ConsoleSharedCredentialsSynchronizer(IPublicConfiguration publicConfiguration,
            ISharedCredentialsStore shareCredentialsStore,
            IPrivateConfiguration privateConfiguration,
            IMonitorClientsComponent monitorClientsComponent,
            IErrorProvider errorProvider,
            IRepositoryTree tree,
            bool isMonitor,
            ISharedCredentialsComponent sharedCredentialsComponent,
            IOrganizationSettingsComponent organizationSettingsComponent,
            ITreeItemUpdateDispatcher treeItemUpdateDispatcher,
            IStatsController statsController
            ) : base(publicConfiguration,
            shareCredentialsStore,
            privateConfiguration,
            monitorClientsComponent,
            errorProvider,
            tree,
            isMonitor,
            sharedCredentialsComponent,
            organizationSettingsComponent,
            treeItemUpdateDispatcher,
            statsController)
        {

        }

        /// <summary>
        /// Synchronizes new credentials that the console doesn't recognize.
        /// </summary>
        /// <returns>Should claim the console.</returns>
        public override bool SyncCredentialsFromMonitorCluster(Dictionary<string, SharedCredentialsItemModel> sharedCredentialsDic)
        {
            try
            {
                var credsToSync = new Dictionary<string, SharedCredentialsItemModel>();
                bool shouldClaim = false;

                foreach (var sharedCredentialsItem in sharedCredentialsDic.Values)
                {
                    var keyChainId = sharedCredentialsItem.GetKey();

                    log.Debug($"evaluate for sync public credential: {keyChainId}; " +
                        $"sharedCredTimeStamp: {sharedCredentialsItem.TimeStamp}");

                    // The key chain opened with true is searched first, and the one opened with
                    // false only when the first has no item; null means the console has no local
                    // copy.
                    var keyChainItem = GetKeyChain(true).GetItem(sharedCredentialsItem.GetKey())
                     ?? GetKeyChain(false).GetItem(sharedCredentialsItem.GetKey());

                    log.Debug($"local key chain timestamp: {keyChainItem?.TimeStamp} " +
                        $"hasPassword: {keyChainItem?.HasPassword} " +
                        $"IsDenied: {keyChainItem?.IsDenied}");

                    // Once one item calls for a claim, CheckIfShouldClaim is skipped for the rest,
                    // but the loop still gathers items to sync.
                    if (!shouldClaim)
                    {
                        if (CheckIfShouldClaim(sharedCredentialsItem, keyChainItem))
                            shouldClaim = true;
                    }

                    if (NeedToSync(sharedCredentialsItem, keyChainItem))
                    {
                        log.Debug($"added to sync credential: {keyChainId}");
                        // The batch is keyed by Key rather than GetKey(); two models with the same
                        // Key make Add throw, and the catch below then returns false.
                        credsToSync.Add(sharedCredentialsItem.Key, sharedCredentialsItem);
                    }
                    else
                    {
                        log.Debug($"skipped from credential: {keyChainId}");
                    }
                }

                if (credsToSync.Count > 0)
                {
                    // The store must implement the console interface, otherwise this cast throws
                    // and the method returns false.
                    var res = ((IConsoleSharedCredentialsStore)sharedCredentialsStore)
                        .GetSharedCredentialsForConsole(credsToSync, _isMonitorShared);

                    // A null or empty reply skips the update, so on this pass nothing is cached as
                    // a placeholder or recorded as failed.
                    if (res != null && res.Count > 0)
                    {
                        UpdateKeyChainItemsFromMonitor(credsToSync, res);
                    }
                }

                return shouldClaim;
            }
            catch (Exception ex)
            {
                log.ErrorFormat($"Failed to synchronize credentials from monitor cluster - {ex}");
                // An exception discards any claim decision already reached and reports false.
                return false;
            }
        }

        protected override void InitIndependentSitesHelper()
        {
            // Because this is an as-cast, the helper is null if the registered one is not the
            // console variant.
            _independentSitesHelper = (CalnoRix.Services.ServiceDirector.GetService<IIndependentSitesHelper>()) as IConsoleIndependentSitesHelper;
        }


        // This code handle missing credentials for console-monitor
        // 1. Console ask for credentials
        // 2. Monitor don't have credentials
        // 3. Console save credentials without password
        // 4. when recieve credentials on the next try we update them

        private void UpdateKeyChainItemsFromMonitor(Dictionary<string, SharedCredentialsItemModel> credentials, List<KeyChainItem> keyChainItems)
        {
            try
            {
                foreach (var cred in credentials.Values)
                {
                    // Each requested model is matched to the returned items by Key; the store has
                    // already dropped items whose timestamps differ.
                    var keyChainItem = keyChainItems.FirstOrDefault(_ => _.Key == cred.Key);
                    if (keyChainItem == null)//no credentials from monitor
                    {
                        log.Debug($"Couldn't get credentials from monitor, " +
                            $"save creds with keyChainId = {cred.Key} and with no password, isShared = {cred.IsShared}");

                        var localKeyChainItem = GetKeyChain(true).GetItem(cred.GetKey()) ?? GetKeyChain(false).GetItem(cred.GetKey());
                        // A placeholder is built from the model only when no local item exists, so
                        // an existing local item is left as it is.
                        if (localKeyChainItem == null)
                        {
                            localKeyChainItem = SharedCredentialConfigElement.ConvertToKeyChainItem(cred);
                            AddToCache(localKeyChainItem);
                            // isDirty is set only when a placeholder was actually added on this
                            // branch.
                            isDirty = true;
                        }

                        // Failed to get credentials from monitor, we will try to get later
                        HandleFailedToSync(cred);
                    }
                    else
                    {
                        log.Debug($"Got credentials from monitor, save with password on cache, " +
                            $"keyChainId = {cred.Key}, isShared = {cred.IsShared}");

                        // The monitor's item, which carries the password, replaces the cached
                        // entry for this key.
                        AddToCache(keyChainItem);

                        // Avoid saving failed sync by removing from dictionary, the monito later may recieve this credentials
                        // And we want to retry
                        bool removed = sharedCredsSyncFailed.Remove(keyChainItem.Key);

                        isDirty = true;
                    }
                }
            }
            catch (CredentialsFriendlyNameException ex)
            {
                log.Error("Failed to sync one of the shared credentials due to friendly name conflict.", ex);
            }
        }

        protected override bool IsPassSiteValidation(KeyChainItem KeyChainItem)
        {
            // Outside independent-site mode every item passes; inside it, an item needs a
            // non-empty SiteId equal to the console's site.
            if (_independentSitesHelper.IsIndependentSiteMode)
            {
                if (String.IsNullOrEmpty(KeyChainItem.SiteId))
                {
                    return false;
                }
                return IsConsolesSite(KeyChainItem);
            }

            return true;
        }

        private bool IsConsolesSite(KeyChainItem KeyChainItem)
        {
            string consoleSiteId = ((IConsoleIndependentSitesHelper)_independentSitesHelper).ConsoleSiteId;

            // The comparison ignores case, so a SiteId of SITE1 matches a console site of site1.
            var isConsolesSite = KeyChainItem.SiteId.Equals(consoleSiteId, StringComparison.OrdinalIgnoreCase);

            if (!isConsolesSite)
            {
                log.Debug("Skip keyChainItem becuase of " + KeyChainItem.Key + " belong to the site " + KeyChainItem.SiteId + " while current site is " + consoleSiteId);

            }

            return isConsolesSite;
        }

    }
}
