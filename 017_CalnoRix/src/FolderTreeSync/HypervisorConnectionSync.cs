/*
 * Keeps hypervisor connection items in the folder tree configuration in step with their models,
 * and reports changed connection settings as extension connection change events. ApplyItemChanges
 * compares a model against its stored item field by field, while HandleConfigurationUpdate works
 * from incoming category updates. Both stop when the security policy does not allow viewing
 * hypervisors, find the matching paHypervisorConnection record by ObjectGuid in RepositoryTree,
 * and queue the event on the shared FoldersUpdateData. Mapping between item and model goes through
 * ModelMapping, and new items also get credential preferences.
 */
using ZalriVio.ConfigurationModels.Models.TreeItems;
using ZalriVio.Common.Enums;
using System.Collections.Generic;

using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.PasswordAndCreds;

namespace FolderTreeSync
{
    internal class HypervisorConnectionSync : BasicFolderItemHandler<cuHypervisorConnectionItem, HypervisorConnectionModel>
    {
        public HypervisorConnectionSync(IComponentDependenciesProvider componentDependenciesProvider, IJsonSerializer jsonSerializer) : base(componentDependenciesProvider, jsonSerializer)
        {
        }

        public override IEnumerable<FolderItemType> SupportedItemTypes
        {
            get { yield return FolderItemType.HypervisorConnection; }
        }

        public override void ApplyConfiguration(cuFolderTreeConfiguration cuFolderTreeConfiguration)
        {
            // Replaces a null Hypervisors collection with an empty one; GetItemCollection returns
            // the property as is, so it stays null until this has run.
            cuFolderTreeConfiguration.Hypervisors = cuFolderTreeConfiguration.Hypervisors ?? new KeyedConfigurationCollection<cuHypervisorConnectionItem>();
        }

        protected override KeyedConfigurationCollection<cuHypervisorConnectionItem> GetItemCollection(cuFolderTreeConfiguration cuFolderTreeConfiguration)
        {
            return cuFolderTreeConfiguration.Hypervisors;
        }

        protected override void CopyModelToItem(cuHypervisorConnectionItem entity, HypervisorConnectionModel model)
        {
            ModelMapping.CopyHypervisorConnection(entity, model);
        }

        protected override FolderItemModel ConvertToModel(cuHypervisorConnectionItem entity)
        {
            return ModelMapping.ToHypervisorConnectionModel(entity);
        }

        protected override void AddNewItemIfMissing(cuHypervisorConnectionItem set, FoldersUpdateData foldersUpdateData)
        {
            // The base handling runs first, then credential preferences are added for the item.
            base.AddNewItemIfMissing(set, foldersUpdateData);

            AddCredentialsPreference(set);

            // The null-conditional chain yields null when GpuSettings or its host list is null,
            // and the comparison is then false, so key chain preferences are added only when at
            // least one GPU data-collection host is listed.
            if (set.GpuSettings?.GpuDataCollectionHosts?.Count > 0)
            {
                CredentialsHelper.AddOrEditKeyChainPreferences(set, s => false);
            }
        }

        protected override void ApplyItemChanges(cuHypervisorConnectionItem entity, HypervisorConnectionModel model, FoldersUpdateData foldersUpdateData, bool isResponse)
        {
            base.ApplyItemChanges(entity, model, foldersUpdateData, isResponse);

            // This runs before the permission check below, so it happens whether or not hypervisor
            // viewing is allowed.
            var keyChainChanged = RecreateItemIfChanged(entity.KeyChainId, model.KeyChainId, model);

            // Without permission to view hypervisors, no change event is produced for this item.
            if (!CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowViewHypervisors(null))
            {
                return;
            }

            // Any difference in URL, region display name, account name or run-action user counts
            // as a connection detail change.
            var connectionDetailsChanged = model.Url != entity.Url 
                                          || model.RegionDisplayName != entity.RegionDisplayName 
                                          || model.AccountName != entity.AccountName 
                                          || model.RunActionUserId != entity.RunActionUserID;

            var viaChanged = SettingsComparers.AreHypervisorConnectionsEqual(entity.ConnectVia, model.DataCollectors);

            // GPU settings count as changed only when both sides are present; if either is null,
            // they are treated as unchanged. The model's settings are first converted to the
            // configuration form so that Equals compares like with like.
            var isGpuSettingsChanged =
                entity.GpuSettings != null
                && model.GpuSettings != null
                && !entity.GpuSettings.Equals(ModelMapping.ToGpuConfigurationSettings(model.GpuSettings));

            if (!connectionDetailsChanged && !viaChanged && !isGpuSettingsChanged)
            {
                return;
            }

            // No event is queued when the tree holds no hypervisor connection record with this
            // guid.
            var paHypervisorConnection = RepositoryTree.FindRecordByGuid(model.ObjectGuid) as paHypervisorConnection;
            if (paHypervisorConnection == null)
            {
                return;
            }

            var extensionConnectionChangedEventArgs = new ExtensionConnectionSettingsChangedEventArgs
            {
                ConnectionDetailsChanged = connectionDetailsChanged,
                ViaSettinsChanged = viaChanged,
                ExtensionConnection = paHypervisorConnection,
                IsResponse = isResponse,
                IsGpuConnectionChanged = isGpuSettingsChanged
            };

            foldersUpdateData.AddExtensionConnectionChange(extensionConnectionChangedEventArgs);
        }

        public override void HandleConfigurationUpdate(ConfigurationUpdateEventsArgs e, FoldersUpdateData foldersUpdateData)
        {
            // Only updates in the HypervisorConnection or HypervisorConnectionVia categories are
            // handled; anything else returns at once.
            if (!(e.HasCategotyUpdates("HypervisorConnection")
                  || e.HasCategotyUpdates("HypervisorConnectionVia")))
            {
                return;
            }

            if (!CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.IsAllowViewHypervisors(null))
            {
                return;
            }

            // Keyed by ObjectGuid, so a connection touched in both categories yields a single
            // event. Example: guid A updated in both gets one entry with ConnectionDetailsChanged
            // and ViaSettinsChanged both true, and IsResponse taken from the later via update.
            var updatedHypervisorConnections = new Dictionary<string, ExtensionConnectionSettingsChangedEventArgs>();

            foreach (var configurationElementUpdateEventArgs in e.GetCategoryUpdates("HypervisorConnection"))
            {
                // In this category only Update requests are counted; other request types are
                // skipped.
                if (configurationElementUpdateEventArgs.UpdateType != UpdateRequestType.Update)
                {
                    continue;
                }

                var hypervisorConnection =
                    configurationElementUpdateEventArgs.ElementObject as cuHypervisorConnectionItem;
                if (hypervisorConnection == null)
                    continue;

                // Items added in the same batch are skipped here.
                if (foldersUpdateData.IsJustAdded(hypervisorConnection.ObjectGuid))
                    continue;

                updatedHypervisorConnections[hypervisorConnection.ObjectGuid] =
                    new ExtensionConnectionSettingsChangedEventArgs
                    {
                        ConnectionDetailsChanged = true,
                        IsResponse = configurationElementUpdateEventArgs.IsResponse
                    };
            }

            // Unlike the loop above, via updates are not filtered by update type; the owning
            // connection is resolved from the update itself.
            foreach (var configurationElementUpdateEventArgs in e.GetCategoryUpdates("HypervisorConnectionVia"))
            {
                var hypervisorConnection =
                    cuHypervisorConnectionItem.ResolveHypervisorItem(
                        configurationElementUpdateEventArgs);
                if (hypervisorConnection == null)
                {
                    continue;
                }

                if (foldersUpdateData.IsJustAdded(hypervisorConnection.ObjectGuid))
                    continue;

                ExtensionConnectionSettingsChangedEventArgs extensionConnectionChange;
                if (!updatedHypervisorConnections.TryGetValue(hypervisorConnection.ObjectGuid,
                    out extensionConnectionChange))
                {
                    // A connection seen only in the via category gets a new entry whose
                    // ConnectionDetailsChanged keeps its default value.
                    extensionConnectionChange = new ExtensionConnectionSettingsChangedEventArgs();
                    updatedHypervisorConnections[hypervisorConnection.ObjectGuid] = extensionConnectionChange;
                }

                extensionConnectionChange.ViaSettinsChanged = true;
                extensionConnectionChange.IsResponse = configurationElementUpdateEventArgs.IsResponse;
            }

            foreach (var updatedHypervisorConnection in updatedHypervisorConnections)
            {
                // Entries whose guid has no paHypervisorConnection record in the tree are dropped
                // without an event.
                var paHypervisorConnection =
                    RepositoryTree.FindRecordByGuid(updatedHypervisorConnection.Key) as
                        paHypervisorConnection;
                if (paHypervisorConnection != null)
                {
                    updatedHypervisorConnection.Value.ExtensionConnection = paHypervisorConnection;

                    foldersUpdateData.AddExtensionConnectionChange(updatedHypervisorConnection.Value);
                }
            }
        }
    }
}
