/*
 * Keeps hypervisor connection items in step with their folder models and reports connection
 * setting changes as extension connection change events in the folder updates. On a single item
 * update it compares the stored model with the new config item and raises an event only if the
 * URL, region, account, run-action user, data collectors or GPU settings differ. On bulk
 * configuration content it merges "HypervisorConnection" and "HypervisorConnectionVia" category
 * events per connection GUID into one event each. In both paths events are raised only when
 * hypervisor viewing is allowed by the security policy and the matching hypervisor connection
 * record exists.
 */
using ZalriVio.ConfigurationModels.ConfigsVersions;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using ZalriVio.Contracts.Security;
using CalnoRix.ZalriVio.BundleActions;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.PasswordAndCreds;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Cloud;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Configuration;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client
{
    internal class HypervisorConnectionProcessor : HypervisorFoldersProcessorBase<cuHypervisorConnectionItem, HypervisorConnectionModel>
    {
        public HypervisorConnectionProcessor(IComponentDependenciesProvider dependenciesProvider, IJsonSerializer jsonSerializer) : base(dependenciesProvider, jsonSerializer) { }

        public override IEnumerable<global::ZalriVio.Common.Enums.FolderItemType> ElementTypes
        {
            get
            {
                yield return global::ZalriVio.Common.Enums.FolderItemType.Hypervisor;
            }
        }

        public override void InitiateCategory(cuFolderTreeConfiguration configuration)
        {
            configuration.Hypervisors = configuration.Hypervisors ?? new KeyedConfigurationCollection<cuHypervisorConnectionItem>();
        }

        protected override KeyedConfigurationCollection<cuHypervisorConnectionItem> GetConfigurationCollection(cuFolderTreeConfiguration config)
        {
            return config.Hypervisors;
        }

        protected override void SetItemProperties(cuHypervisorConnectionItem configItem, HypervisorConnectionModel item)
        {
            SetProperties(configItem, item);
        }

        protected override global::ZalriVio.ConfigurationModels.Models.SharedModels.FolderItemModel CreateItemModel(cuHypervisorConnectionItem configItem)
        {
            return CreateFolderItemModel(configItem);
        }

        /// <summary>
        /// Runs the base add first, then migrates site config for the item. Keychain preferences
        /// are added or edited only when the GPU settings list at least one data collection host.
        /// The predicate passed to the helper returns false for every input.
        /// </summary>
        protected override void AddItemToFolderUpdates(cuHypervisorConnectionItem configItem, FoldersUpdateData folderUpdates)
        {
            base.AddItemToFolderUpdates(configItem, folderUpdates);
            UpdateSiteConfigFromOldConfig(configItem);
            // The null-conditional chain yields null when any link is null, and null > 0 is false.
            // So a missing host list skips the keychain step the same way an empty one does.
            if (configItem.GpuSettings != null && configItem.GpuSettings?.GpuDataCollectionHosts?.Count > 0)
            {
                CredentialsHelper.AddOrEditKeyChainPreferences(configItem, (_) => false);
            }
        }

        protected override void UpdateFolderItemModelByConfigItem(cuHypervisorConnectionItem configItem, HypervisorConnectionModel existingItemModel, FoldersUpdateData folderUpdates, bool isResponse = false)
        {
            // The base update and the site-root migration run before the policy check, so the
            // model is refreshed even when no change event may be raised.
            base.UpdateFolderItemModelByConfigItem(configItem, existingItemModel, folderUpdates, isResponse);
            // Passes both the new and the stored keychain id so the helper can compare the item's
            // old and new keychain.
            TryUpdateSiteRootConfigFromOldConfig(configItem.KeyChainId, existingItemModel.KeyChainId, existingItemModel);
            if (!SecurityPolicyFactory.Instance.IsAllowViewHypervisors())
            {
                return;
            }

            // Any one of these four fields differing counts as a connection details change.
            bool connectionDetailsChanged = existingItemModel.Url != configItem.Url ||
                 existingItemModel.RegionDisplayName != configItem.RegionDisplayName ||
                existingItemModel.AccountName != configItem.AccountName ||
                existingItemModel.RunActionUserId != configItem.RunActionUserID;

            bool viaSettingsChanged = ZalriVio.Common.Comparer.ExtensionComparer.HasDataCollectorsChanged(configItem.ConnectVia, existingItemModel.DataCollectors);
            // A GPU change is detected only when both sides have GPU settings. Adding or removing
            // GPU settings altogether leaves this flag false.
            var gpuConnectionChanged = configItem.GpuSettings != null && existingItemModel.GpuSettings != null && !configItem.GpuSettings.Equals(existingItemModel.GpuSettings.ToConfigurationObject());

            if (!connectionDetailsChanged && !viaSettingsChanged && !gpuConnectionChanged)
            {
                return;
            }

            // With no matching hypervisor connection record there is nothing to notify, so the
            // method returns without adding an event.
            paHypervisorConnection extensionConnection = RecordsStore.FindRecordByGuid(existingItemModel.ObjectGuid) as paHypervisorConnection;
            if (extensionConnection == null)
            {
                return;
            }

            ExtensionConnectionSettingsChangedEventArgs args = new ExtensionConnectionSettingsChangedEventArgs
            {
                ConnectionDetailsChanged = connectionDetailsChanged,
                ViaSettinsChanged = viaSettingsChanged,
                ExtensionConnection = extensionConnection,
                IsResponse = isResponse,
                IsGpuConnectionChanged = gpuConnectionChanged
            };

            folderUpdates.AddExtensionConnectionChange(args);
        }

        /// <summary>
        /// Handles bulk configuration events. Plain connection updates set
        /// ConnectionDetailsChanged, via updates set ViaSettinsChanged, and a connection hit by
        /// both ends up with one event carrying both flags.
        /// </summary>
        public override void ProcessConfigurationContent(ConfigurationUpdateEventsArgs eventsArgs, FoldersUpdateData folderUpdates)
        {
            if (!(eventsArgs.HasCategotyUpdates("HypervisorConnection") || 
                eventsArgs.HasCategotyUpdates("HypervisorConnectionVia")))
            {
                return;
            }

            if (!SecurityPolicyFactory.Instance.IsAllowViewHypervisors())
            {
                return;
            }

            // Keyed by connection GUID so both loops write into the same entry for the same
            // connection.
            var extensionConnectionsToUpdate = new Dictionary<string, ExtensionConnectionSettingsChangedEventArgs>();

            foreach (var eventArgs in eventsArgs.GetCategoryUpdates("HypervisorConnection"))
            {
                // Only Update requests count; add and delete requests for a connection raise no
                // change event here.
                if (eventArgs.UpdateType != UpdateRequestType.Update)
                {
                    continue;
                }

                cuHypervisorConnectionItem connectoinItem = eventArgs.ElementObject as cuHypervisorConnectionItem;
                if (connectoinItem == null || folderUpdates.IsJustAdded(connectoinItem.ObjectGuid))
                {
                    continue;
                }

                // Plain assignment, so a later Update event for the same GUID replaces the earlier
                // entry and its IsResponse value.
                extensionConnectionsToUpdate[connectoinItem.ObjectGuid] = new ExtensionConnectionSettingsChangedEventArgs { ConnectionDetailsChanged = true, IsResponse = eventArgs.IsResponse };
            }

            foreach (var eventArgs in eventsArgs.GetCategoryUpdates("HypervisorConnectionVia"))
            {
                // Via events belong to a child element, so the owning connection is resolved from
                // the event; unresolved or just-added connections are skipped.
                cuHypervisorConnectionItem connectionItem = cuHypervisorConnectionItem.GetParentConfigItemByEventArgs(eventArgs);
                if (connectionItem == null || folderUpdates.IsJustAdded(connectionItem.ObjectGuid))
                {
                    continue;
                }

                ExtensionConnectionSettingsChangedEventArgs extensionConnectionArgs;
                // Reuses the entry from the first loop when one exists. For example, an Update and
                // a Via event for the same GUID give a single event with ConnectionDetailsChanged
                // and ViaSettinsChanged both true.
                if (!extensionConnectionsToUpdate.TryGetValue(connectionItem.ObjectGuid, out extensionConnectionArgs))
                {
                    extensionConnectionArgs = new ExtensionConnectionSettingsChangedEventArgs();
                    extensionConnectionsToUpdate[connectionItem.ObjectGuid] = extensionConnectionArgs;
                }
                extensionConnectionArgs.ViaSettinsChanged = true;
                // The last via event processed for a connection decides IsResponse.
                extensionConnectionArgs.IsResponse = eventArgs.IsResponse;
            }

            foreach (var extensionConnectionPair in extensionConnectionsToUpdate)
            {
                // Entries whose GUID has no hypervisor connection record are dropped without an
                // event.
                paHypervisorConnection extensionConnection = RecordsStore.FindRecordByGuid(extensionConnectionPair.Key) as paHypervisorConnection;
                if (extensionConnection != null)
                {
                    extensionConnectionPair.Value.ExtensionConnection = extensionConnection;
                    folderUpdates.AddExtensionConnectionChange(extensionConnectionPair.Value);
                }
            }
        }
    }
}
