/*
 * Checks incoming key chain items, merges them into the stored credentials and writes the merged
 * set. The first overload rejects the whole batch on the first broken rule and then forwards the
 * merged set with the right monitor client managers. The second overload builds the
 * shared-credential models and persists them only when the merge reports a change. It then cleans
 * up SSH domains for ids that went away and updates local credentials under one common timestamp.
 */
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using ZalriVio.ConfigurationModels.Models.SharedCredentials.References;
using Calnorix.ZalriVio.Master.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Core.CalnoRix.Miscellaneous.Exceptions;
using log4net;
using CalnoRix.ZalriVio.CoreComponents;
using Grpc.Core;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.Console;

namespace CalnoRix.ZalriVio.Client.CredentialsSync
{
    //
    // Summary:
    //     Represents a service that synchronizes credentials between the CU Console and
    //     monitors.
    internal partial class CredentialsSyncService : ICredentialsWriter
    {
        //
        // Summary:
        //     Writes new credentials.
        //
        // Parameters:
        //   credentials:
        //     New credentials.
        public async Task WriteCredentials(List<KeyChainItem> credentials)
        {
            // Incoming items are merged into this stored set, so stored items absent from the
            // input are still written.
            Dictionary<string, KeyChainItem> storedCredentials = ReadCredentials();
            ISiteMap siteMap = GetSiteMap();
            foreach (KeyChainItem keyChainItem in credentials)
            {
                // In independent site mode every item must belong to the current site, compared
                // case-insensitively; a null SiteId fails this check.
                if (_clusterConfiguration.IsIndependentSiteMode && !_clusterConfiguration.CurrentSiteId.Equals(keyChainItem.SiteId, StringComparison.OrdinalIgnoreCase))
                {
                    throw new UpdateCredentialsException("One of the key chain item has inappropriate site", UpdateCredentialsErrorCode.WrongCredentialsSite);
                }

                // A blank SiteId skips the lookup; any other value must exist in the site map.
                if (!string.IsNullOrWhiteSpace(keyChainItem.SiteId) && siteMap.GetSiteBySiteId(keyChainItem.SiteId) == null)
                {
                    throw new UpdateCredentialsException("Key chain item site was not found", UpdateCredentialsErrorCode.WrongCredentialsSite);
                }

                if (keyChainItem.IsSSH && keyChainItem.IsCloud)
                {
                    throw new UpdateCredentialsException("Key chain item can not be targeted to cloud and ssh in the same time", UpdateCredentialsErrorCode.WrongKeyChainItemType);
                }

                // A domain is required only for items that are neither cloud nor SSH.
                if (!keyChainItem.IsCloud && !keyChainItem.IsSSH && string.IsNullOrEmpty(keyChainItem.UserDomain))
                {
                    throw new UpdateCredentialsException("For non cloud credentials domain must be specified", UpdateCredentialsErrorCode.MissingCredentialsDomain);
                }

                if (string.IsNullOrWhiteSpace(keyChainItem.FriendlyName))
                {
                    throw new UpdateCredentialsException("Friendly name should not be empty", UpdateCredentialsErrorCode.EmptyFriendlyName);
                }

                // Matching uses GetKey(), the same key used for inserts below.
                if (storedCredentials.TryGetValue(keyChainItem.GetKey(), out var value))
                {
                    // An update is allowed when either side has a password; for example, a stored
                    // item with a password accepts an incoming item without one.
                    if (!value.HasPassword && !keyChainItem.HasPassword)
                    {
                        throw new UpdateCredentialsException("Can not update KeyChainItem " + keyChainItem.FriendlyName + " id: " + keyChainItem.Key + " because of missing password", UpdateCredentialsErrorCode.MonitorPasswordIsMissing);
                    }

                    // The stored instance is updated in place; the incoming object is not stored.
                    value.Update(keyChainItem);
                }
                else
                {
                    storedCredentials[keyChainItem.GetKey()] = keyChainItem;
                }
            }

            // The check runs over stored and incoming items together, with case-sensitive names:
            // two entries named Prod under different keys throw, even if one was already stored.
            if (storedCredentials.GroupBy((KeyValuePair<string, KeyChainItem> x) => x.Value.FriendlyName).Any((IGrouping<string, KeyValuePair<string, KeyChainItem>> x) => x.Count() > 1))
            {
                throw new UpdateCredentialsException("Friendly name should not be duplicated", UpdateCredentialsErrorCode.FriendlyNameDuplicates);
            }

            // Independent site mode targets only the current site's monitor managers; otherwise
            // the whole cluster's are used.
            IReadOnlyCollection<WcfDorveTiaClientManager> managers = _clusterConfiguration.IsIndependentSiteMode ? MonitorClientExtensions.GetSiteMonitorClientManagers(_monitorClientsComponent.Model, _clusterConfiguration.CurrentSiteId) : MonitorClientExtensions.GetClusterMonitorClientManagers(_monitorClientsComponent.Model);
            await WriteCredentials(storedCredentials.Values.ToList(), managers);
        }

        public async Task WriteCredentials(List<KeyChainItem> credentials, IReadOnlyCollection<WcfDorveTiaClientManager> managers)
        {
            try
            {
                long timestamp;
                bool changed;
                // One UTC tick value is shared by the organization settings update and the local
                // update.
                timestamp = DateTime.UtcNow.Ticks;
                List<Tuple<KeyChainItem, SharedCredentialsItemModel>> list = new List<Tuple<KeyChainItem, SharedCredentialsItemModel>>();
                // Keyed by SharedCredentialsId; two models with the same id make ToDictionary
                // throw.
                Dictionary<string, SharedCredentialsItemModel> existingCredentials = _model.Objects.ToDictionary((SharedCredentialsItemModel x) => x.KeyChainItem.SharedCredentialsId, (SharedCredentialsItemModel x) => x);
                // A snapshot of the ids before the merge, compared afterwards to find ids that
                // disappeared.
                HashSet<string> hashSet = new HashSet<string>(existingCredentials.Keys);
                // Input is keyed by Key, not GetKey(), and duplicate Keys throw; AddOrUpdate fills
                // list and changed and can look up cloud items by key.
                AddOrUpdate(credentials.ToDictionary((KeyChainItem x) => x.Key), existingCredentials, (KeyChainItem keyChainItem) => _cloudSharedCredentialsStorage.TryGet(keyChainItem.Key), timestamp, list, out changed);
                if (changed)
                {
                    // The last-update timestamp is submitted before the model state is replaced.
                    OrganizationSettingsUpdate organizationSettingsUpdate = _organizationSettingsComponent.InitializeUpdate();
                    organizationSettingsUpdate.UpdateSharedCredentialsLastUpdateTimestamp(timestamp);
                    await _organizationSettingsComponent.SubmitChanges(organizationSettingsUpdate);
                    await ((IMultipleObjectsComponent<SharedCredentialsItemModel>)_model).ReplaceCurrentStateWith(existingCredentials.Values, rollbackSynchronizedOperation: false);
                }

                // Runs even when nothing changed: ids in the snapshot but gone from
                // existingCredentials have their SSH domains removed.
                RemoveSshCredentialsDomains(hashSet.Where((string x) => !existingCredentials.ContainsKey(x)).ToList());
                UpdateCredentialsLocal(list, timestamp);
                _credentialsManager.UpdateCredentialsThatBelongsToSiteAll();
            }
            catch (Exception ex)
            {
                CredentialsSyncService._logger.Error((object)"WriteCredentials failed", ex);
                // Logged, then rethrown with the original stack trace.
                throw;
            }
        }
    }
}
