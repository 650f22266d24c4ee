/*
 * Validates key chain items and saves them as shared credentials. _WriteCredentials checks each
 * incoming item, merges it by key into the current key chain, and rejects the batch if any
 * friendly name repeats across the merged set. It then picks the monitor clients for the current
 * site or the whole cluster and calls WriteCredentials. WriteCredentials merges the items into the
 * stored shared-credential models and, only when something changed, saves a new last-update
 * timestamp to organization settings and replaces the stored models; after that it notifies
 * monitor clients and refreshes per-site credentials.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using log4net;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace CalnoRix.ZalriVio.Client.CredentialsSync
{
    // SharedCredentialsService is an adapter from sharedCredentials which are stored in organization Settings
    // to KeyChainItems
    internal partial class SharedCredentialsService : ICredentialsWriter
    {
        // write to organization settings
        private async Task _WriteCredentials(IEnumerable<KeyChainItem> items)
        {
            var keyChain = ReadCredentials();

            var siteMap = GetSiteMap();

            foreach (var item in items)
            {
                // In independent site mode every item must carry the current site id, compared
                // ignoring case; a null or different SiteId is rejected.
                if (_monitorTopologyComponent.IsIndependentSiteMode &&
                    !_monitorTopologyComponent.CurrentSiteId.Equals(item.SiteId, StringComparison.OrdinalIgnoreCase))
                {
                    throw new CalnoRix.ZalriVio.Client.CredentialsSync.
                        UpdateCredentialsException("One of the key chain item has inappropriate site",
                            CalnoRix.ZalriVio.Client.CredentialsSync.UpdateCredentialsErrorCode.
                                WrongCredentialsSite);
                }
                // A blank SiteId skips this lookup, so such items pass without any site.
                if (!string.IsNullOrWhiteSpace(item.SiteId) && siteMap.GetSiteBySiteId(item.SiteId) == null)
                {
                    throw new CalnoRix.ZalriVio.Client.CredentialsSync.
                        UpdateCredentialsException("Key chain item site was not found",
                            CalnoRix.ZalriVio.Client.CredentialsSync.UpdateCredentialsErrorCode.
                                WrongCredentialsSite);
                }
                if (item.IsSSH && item.IsCloud)
                {
                    throw new CalnoRix.ZalriVio.Client.CredentialsSync.
                        UpdateCredentialsException("Key chain item can not be targeted to cloud and ssh in the same time",
                            CalnoRix.ZalriVio.Client.CredentialsSync.UpdateCredentialsErrorCode.
                                WrongKeyChainItemType);
                }
                // Cloud items may omit the domain, while every non-cloud item, SSH included, needs
                // one.
                if (!item.IsCloud && string.IsNullOrEmpty(item.UserDomain))
                {
                    throw new CalnoRix.ZalriVio.Client.CredentialsSync.
                        UpdateCredentialsException("For non cloud credentials domain must be specified",
                            CalnoRix.ZalriVio.Client.CredentialsSync.UpdateCredentialsErrorCode.
                                MissingCredentialsDomain);
                }

                if (string.IsNullOrWhiteSpace(item.FriendlyName))
                {
                    throw new CalnoRix.ZalriVio.Client.CredentialsSync.
                        UpdateCredentialsException("Friendly name should not be empty",
                            CalnoRix.ZalriVio.Client.CredentialsSync.UpdateCredentialsErrorCode.
                                EmptyFriendlyName);
                }
                KeyChainItem existing;
                // Items are matched by GetKey(); a match is updated in place, otherwise the item
                // is added under that key.
                if (keyChain.TryGetValue(item.GetKey(), out existing))
                {
                    // An update needs a password on at least one side, either the stored item or
                    // the incoming one.
                    if (!existing.HasPassword
                        && !item.HasPassword)
                    {
                        throw new CalnoRix.ZalriVio.Client.CredentialsSync.
                            UpdateCredentialsException("Can not update KeyChainItem " + item.FriendlyName +
                                                        " id: " + item.Key + " because of missing password",
                                CalnoRix.ZalriVio.Client.CredentialsSync.UpdateCredentialsErrorCode.
                                    MonitorPasswordIsMissing);
                    }

                    existing.Update(item);
                }
                else
                {
                    keyChain[item.GetKey()] = item;
                }
            }

            // Covers the whole merged key chain, not just this batch, and compares names
            // case-sensitively: a new item named db clashes with a stored item named db under
            // another key, but DB and db do not clash.
            var duplicates = keyChain.GroupBy(item => item.Value.FriendlyName).Any(_ => _.Count() > 1);
            if (duplicates)
            {
                throw new CalnoRix.ZalriVio.Client.CredentialsSync.
                    UpdateCredentialsException("Friendly name should not be duplicated",
                        CalnoRix.ZalriVio.Client.CredentialsSync.UpdateCredentialsErrorCode.
                            FriendlyNameDuplicates);
            }
            // Independent site mode limits notification to the current site's monitor clients;
            // otherwise all cluster monitor clients are used.
            var monitorClients = _monitorTopologyComponent.IsIndependentSiteMode
                ? _monitorClientsComponent.Model.GetSiteMonitorClientManagers(_monitorTopologyComponent.CurrentSiteId)
                : _monitorClientsComponent.Model.GetClusterMonitorClientManagers();
            await WriteCredentials(keyChain.Values.ToList(), monitorClients);
        }

        public async Task WriteCredentials(List<KeyChainItem> items, IReadOnlyCollection<WcfDorveTiaClientManager> monitorClients)
        {
            try
            {
                // A single timestamp is shared by the merge and by the organization settings
                // update.
                var timestamp = DateTime.UtcNow.Ticks;
                var changedItems = new List<Tuple<KeyChainItem, SharedCredentialsItemModel>>();
                var sharedCredentials = _sharedCredentialsComponent.Objects.ToDictionary(model => model.Key, model => model);
                bool changed;
                // ToDictionary throws if two items share a key, and the catch below then logs it.
                // MergeCredentials fills changedItems and the changed flag, and it works on the
                // same sharedCredentials dictionary that is later written back.
                MergeCredentials(items.ToDictionary(item => item.GetKey()), sharedCredentials,
                    item => item.ToSharedCredentialsItemModel(), timestamp, changedItems, out changed);
                if (changed)
                {
                    // The timestamp goes to organization settings before the stored
                    // shared-credential models are replaced.
                    var update = _organizationSettingsComponent.InitializeUpdate();
                    update.UpdateSharedCredentialsLastUpdateTimestamp(timestamp);
                    await _organizationSettingsComponent.SubmitChanges(update, true, null);
                    await ((IMultipleObjectsComponent<SharedCredentialsItemModel>)_sharedCredentialsComponent)
                        .ReplaceCurrentStateWith(sharedCredentials.Values, false, null, OperationType.ForegroundOperation);
                }
                // Runs whether or not anything changed, using whatever changedItems the merge
                // produced.
                NotifyMonitorClients(changedItems, monitorClients);
                _keyChainSiteUpdater.UpdateCredentialsThatBelongsToSiteAll();
            }
            catch (Exception ex)
            {
                // Any exception from the merge, the writes or the notifications is logged at debug
                // level and not rethrown, so callers complete normally; validation errors from
                // _WriteCredentials are thrown before this method is reached, so they do
                // propagate.
                log.Debug("_WriteCredentials exception:" + ex);
            }
        }
    }
}
