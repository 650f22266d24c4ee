/*
 * Pulls shared credentials from the monitor cluster into the console's local key chain cache.
 * SyncCredentialsFromMonitorCluster compares each incoming item with the cache entry found under
 * GetKeyChain(true), or else GetKeyChain(false). It keeps the items NeedToSync accepts and notes
 * whether any item needs a claim. The kept set goes to the console store's fetch, and
 * UpdateKeyChainIfPassProtected writes each returned item to the cache, caching a password-less
 * entry for keys the monitors did not return. In independent-site mode, site validation accepts
 * only credentials whose site id matches the console's, and the base class's isDirty and
 * sharedCredsSyncFailed record what changed.
 */
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Core.CalnoRix.Crypto.Security;
using CalnoRix.General;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.ZalriVio.Statemachine;
using CalnoRix.ZalriVio.Stats;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELNEREL.GarvoRa;
using ZalriVio.ConfigurationModels.Models.Monitors;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using ZalriVio.ConfigurationModels.Database.Entities;
using static ZalriVio.Client.Base.Interfaces.IProtobufClientFactory;


namespace CalnoRix.ZalriVio.Client
{
    public class ConsoleSharedCredentialsSynchronizer : SharedCredentialsSynchronizer
    {
        /// <summary>
        /// Set to false in the constructor and passed unchanged to GetSharedCredentialsForConsole;
        /// nothing in this class changes it.
        /// </summary>
        private bool _leaveOnlyForcedInCache;

        public ConsoleSharedCredentialsSynchronizer(IPublicConfiguration publicConfiguration, ISharedCredentialsStore shareCredentialsStore,
            IPrivateConfiguration privateConfiguration, IMonitorClientsComponent monitorClientsComponent, IErrorProvider errorProvider,
            IRepositoryTree tree, bool isMonitor, ISharedCredentialsComponent sharedCredentialsComponent,
            IOrganizationSettingsComponent organizationSettingsComponent, ITreeItemUpdateDispatcher treeItemUpdateDispatcher, IStatsController statsController)
        : base(publicConfiguration, shareCredentialsStore, privateConfiguration, monitorClientsComponent,
            errorProvider,tree, isMonitor, sharedCredentialsComponent, organizationSettingsComponent,treeItemUpdateDispatcher, statsController)
        {
            _leaveOnlyForcedInCache = false;
        }

        /// <summary>
        /// The return value reports only whether some credential needs a claim, whether or not the
        /// fetch worked. Any exception is logged and returns false, which looks the same to the
        /// caller as having nothing to claim.
        /// </summary>
        public override bool SyncCredentialsFromMonitorCluster(Dictionary<string, SharedCredentialsItemModel> sharedCredentialsDic)
        {
            try
            {
                var credentialsToSync = new Dictionary<string, SharedCredentialsItemModel>();
                bool someCredentialNeedToClaim = false;
                foreach (var sharedCredential in sharedCredentialsDic.Values)
                {
                    var credentialIdentifier = sharedCredential.GetKey();
                    log.Debug($"evaluate for sync public credential: {credentialIdentifier}; sharedCredTimeStamp: {sharedCredential.TimeStamp}");
                    // NeedToSync and CheckIfShouldClaim get null here when neither key chain holds
                    // the key.
                    var keyChainInCacheCredentialItem = GetKeyChain(true).GetItem(sharedCredential.GetKey()) ?? GetKeyChain(false).GetItem(sharedCredential.GetKey());
                    log.Debug($"local key chain timestamp: {keyChainInCacheCredentialItem?.TimeStamp ?? 0} hasPassword: {keyChainInCacheCredentialItem?.HasPassword ?? false} IsDenied: {keyChainInCacheCredentialItem?.IsDenied ?? false}");

                    // After the first item that needs a claim, CheckIfShouldClaim is no longer
                    // called for the remaining items.
                    if (!someCredentialNeedToClaim && CheckIfShouldClaim(sharedCredential, keyChainInCacheCredentialItem))
                        someCredentialNeedToClaim = true;
                    if (NeedToSync(sharedCredential, keyChainInCacheCredentialItem))
                    {
                        log.Debug($"added to sync credential: {credentialIdentifier}");
                        // The set is keyed by Key while the lookups above use GetKey(). Add throws
                        // if two items share a Key, and the outer catch then ends the whole sync
                        // with false.
                        credentialsToSync.Add(sharedCredential.Key, sharedCredential);
                    }
                    else
                    {
                        log.Debug($"skipped from credential: {credentialIdentifier}");
                    }
                }

                if (credentialsToSync.Count > 0)
                {
                    // The cast throws InvalidCastException when the store does not implement
                    // IConsoleSharedCredentialsStore, and the catch below handles it.
                    List<KeyChainItem> credentialsFromMonitors = 
                        ((IConsoleSharedCredentialsStore)sharedCredentialsStore).GetSharedCredentialsForConsole(credentialsToSync, _leaveOnlyForcedInCache);
                    // A null or empty result skips the cache update, so neither the placeholder
                    // entries nor HandleFailedToSync run for that round.
                    if (credentialsFromMonitors != null && credentialsFromMonitors.Count > 0)
                    {
                        UpdateKeyChainIfPassProtected(credentialsToSync, credentialsFromMonitors);
                    }
                }
                return someCredentialNeedToClaim;
            }
            catch (Exception e)
            {
                log.ErrorFormat($"Failed to synchronize credentials from monitor cluster - {e}");
                return false;
            }
        }

        protected override void InitIndependentSitesHelper()
        {
            // The as-cast leaves _independentSitesHelper null when the registered service does not
            // implement IConsoleIndependentSitesHelper.
            _independentSitesHelper = ServiceDirector.GetService<IIndependentSitesHelper>() as IConsoleIndependentSitesHelper;
        }

        /// <summary>
        /// Matches each requested credential to the fetched list by Key with a linear search. A
        /// match is cached and cleared from sharedCredsSyncFailed. A miss caches a password-less
        /// entry only if none is cached, then goes to HandleFailedToSync. A
        /// CredentialsFriendlyNameException ends the loop, so items before it stay written and the
        /// rest are skipped.
        /// </summary>
        private void UpdateKeyChainIfPassProtected(Dictionary<string, SharedCredentialsItemModel> credentialsToSync, List<KeyChainItem> credentialsFromMonitors)
        {
            try
            {
                foreach (var sharedCredentialsItem in credentialsToSync.Values)
                {
                    KeyChainItem keyChainItem =
                        credentialsFromMonitors.FirstOrDefault(k => k.Key == sharedCredentialsItem.Key);
                        
                    if (keyChainItem == null)
                    {
                        log.Debug($"Couldn't get credentials from monitor, save creds with keyChainId = {sharedCredentialsItem.Key} and with no password, isShared = {sharedCredentialsItem.IsShared}");
                        var keyChainItemInCache = GetKeyChain(true).GetItem(sharedCredentialsItem.GetKey()) ??
                                                  GetKeyChain(false).GetItem(sharedCredentialsItem.GetKey());   
                        // only save to cache if no cache for that creds
                        // the cache prevents null-password entry from overwriting a valid cache entry
                        if (keyChainItemInCache == null)
                        {
                            keyChainItemInCache = SharedCredentialConfigElement.ConvertToKeyChainItem(sharedCredentialsItem);
                            AddToCache(keyChainItemInCache);
                            isDirty = true;
                        }

                        // Runs for every missing item, whether or not a placeholder was just
                        // cached.
                        HandleFailedToSync(sharedCredentialsItem);
                    
                        continue;
                    }
                    log.Debug($"Got credentials from monitor, save with password on cache, keyChainId = {keyChainItem.Key}, isShared = {sharedCredentialsItem.IsShared}");

                    AddToCache(keyChainItem);
                    // remove from sharedCredsSyncFailed if inside
                    sharedCredsSyncFailed.Remove(keyChainItem.Key);
                    isDirty = true;
                }
            }
            catch (CredentialsFriendlyNameException ex)
            {
                log.Error("Failed to sync one of the shared credentials due to friendly name conflict.", ex);
            }
        }

        /// <summary>
        /// Outside independent-site mode every item passes. Inside it, items with no SiteId are
        /// rejected, and the others must carry the console's site id.
        /// </summary>
        protected override bool IsPassSiteValidation(KeyChainItem KeyChainItem)
        {
            if (_independentSitesHelper.IsIndependentSiteMode)
            {
                if (String.IsNullOrEmpty(KeyChainItem.SiteId))
                {
                    // we don't sync cloud credentials
                    return false;
                }

                return IsIndependentSiteCred(KeyChainItem);
            }

            return true;
        }

        private bool IsIndependentSiteCred(KeyChainItem keyChainItem)
        {
            var consoleSiteId = ((IConsoleIndependentSitesHelper)_independentSitesHelper).ConsoleSiteId;
            // The comparison is ordinal and ignores case, so "SiteA" matches "sitea". SiteId is
            // not null here because IsPassSiteValidation rejects empty ids first.
            bool isIndepCred = keyChainItem.SiteId.Equals(consoleSiteId, StringComparison.OrdinalIgnoreCase);
            if (!isIndepCred)
            {
                log.Debug($"Skip keyChainItem becuase of {keyChainItem.Key} belong to the site {keyChainItem.SiteId} while current site is {consoleSiteId}");
            }

            return isIndepCred;
        }
    }
}
