using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.CoreComponents;
using static A.FolderItemModelHelper;
using FolderTreeSync;

namespace A
{
    /// <summary>
    /// Provides behavior for storing and managing NetScaler connections in the configuration store using the V2
    /// configurations architecture.
    /// </summary>
    /// <remarks>
    /// Use this behavior to configure and query NetScaler connections through the V2 configuration interfaces.
    /// </remarks>
    class NetScalerConnectionHandler : LZP<cuNetScalerConnectionTreeItem, NetScalerConnectionModel>
    {
        /// <summary>
        /// Initializes a new NetScaler connection V2 configuration behavior.
        /// </summary>
        /// <param name="componentDependenciesProvider">The provider for required dependencies.</param>
        /// <param name="serializer">The JSON serializer for configuration elements.</param>
        public NetScalerConnectionHandler(IComponentDependenciesProvider componentDependenciesProvider, IJsonSerializer serializer)
            : base(componentDependenciesProvider, serializer)
        { }

        /// <summary>
        /// Gets the NetScaler folder item type supported by this behavior.
        /// </summary>
        /// <value>The NetScaler connection folder item type.</value>
        public override IEnumerable<FolderItemType> SupportedFolderItemTypes => new FolderItemType[]
        {
            FolderItemType.NetScalerConnection
        };

        /// <summary>
        /// Handles configuration instance updates for NetScaler connections.
        /// </summary>
        /// <param name="configurationUpgradeContext">The upgrade context (not used).</param>
        /// <param name="newConfiguration">The newly loaded configuration collections.</param>
        /// <param name="batchUpdate">Collects requested changes to apply to configuration.</param>
        public override void HandleConfigurationInstanceUpdate(ConfigurationInstanceDescriptor configurationUpgradeContext, cuFolderTreeConfiguration newConfiguration, BatchFolderUpdate batchUpdate)
        {
            // Presets for every NetScaler connection in the incoming batch are defined against the
            // batch itself, so they resolve within the configuration being loaded.
            foreach (cuNetScalerConnectionTreeItem newConnection in batchUpdate.NetScalerConnections)
            {
                newConnection.DefinePresets(batchUpdate);
            }
        }

        /// <summary>
        /// Prepares the configuration collection for NetScaler connections.
        /// </summary>
        /// <param name="currentConfiguration">The configuration being modified.</param>
        public override void PrepareConfiguration(cuFolderTreeConfiguration currentConfiguration)
        {
            // A missing collection is replaced with an empty one, so later lookups and enumeration
            // never see null.
            currentConfiguration.NetScalerConnections = currentConfiguration.NetScalerConnections ?? new KeyedConfigurationCollection<cuNetScalerConnectionTreeItem>();
        }

        /// <summary>
        /// Gets the NetScaler connection configuration collection.
        /// </summary>
        /// <param name="configuration">The configuration being modified.</param>
        /// <returns>The NetScaler connection collection.</returns>
        protected override KeyedConfigurationCollection<cuNetScalerConnectionTreeItem> GetConfigurationCollection(cuFolderTreeConfiguration configuration)
        {
            return configuration.NetScalerConnections;
        }

        /// <summary>
        /// Applies V2 client model values to a NetScaler connection item.
        /// </summary>
        /// <param name="connectionItem">The NetScaler connection item to update.</param>
        /// <param name="configurationModel">The configuration model values.</param>
        protected override void UpdateItemFromParameters(cuNetScalerConnectionTreeItem connectionItem, NetScalerConnectionModel configurationModel)
        {
            ModelMapping.CopyNetScalerConnection(connectionItem, configurationModel);
        }

        /// <summary>
        /// Creates a V2 configuration model from a NetScaler connection item.
        /// </summary>
        /// <param name="connectionItem">The source NetScaler connection item.</param>
        /// <returns>The equivalent V2 configuration model.</returns>
        protected override FolderItemModel GetItemSettingsParameters(cuNetScalerConnectionTreeItem connectionItem)
        {
            return new NetScalerConnectionModel(
                connectionItem.ParentGuid,
                connectionItem.sName,
                connectionItem.Description,
                connectionItem.ObjectGuid,
                connectionItem.ExcludeFromMonitor,
                connectionItem.SiteId,
                connectionItem.Weight,
                connectionItem.PreferredWeight,
                ModelMapping.GetViewPresets(connectionItem),
                connectionItem.OverridePresets,
                connectionItem.FolderType,
                connectionItem.LastChangeSet,
                connectionItem.ServiceIP,
                connectionItem.ManagementIP,
                connectionItem.Protocol,
                connectionItem.UserName,
                connectionItem.RunActionUserID,
                ModelMapping.ToDataCollectorModels(connectionItem.ConnectVia),
                connectionItem.KeyChainId);
        }

        /// <summary>
        /// Handles post-deserialization set up for a NetScaler connection.
        /// </summary>
        /// <param name="connection">The deserialized connection.</param>
        /// <param name="eventsArgs">The parent event arguments for configuration updates.</param>
        protected override void PostDeserializeSetUp(cuNetScalerConnectionTreeItem connection, FoldersUpdateData eventsArgs)
        {
            // The base setup runs first; the key chain check then applies to a fully initialized
            // connection.
            base.PostDeserializeSetUp(connection,eventsArgs);

            // A deserialized connection always leaves here with a key chain id ensured.
            EnsureHasKeyChainId(connection);
        }

        /// <summary>
        /// Updates an existing NetScaler connection item from a V2 configuration model.
        /// </summary>
        /// <param name="appliedConnection">The NetScaler connection instance to update.</param>
        /// <param name="newConnectionModel">The new configuration model values.</param>
        /// <param name="folderUpdate">Collects changes to be applied to configuration.</param>
        /// <param name="response">Indicates whether this update is a response from Console.</param>
        protected override void UpdateItem(cuNetScalerConnectionTreeItem appliedConnection, NetScalerConnectionModel newConnectionModel, FoldersUpdateData folderUpdate, bool response)
        {
            // Base values are applied before the comparisons below, and those comparisons still
            // read the applied item's connection fields, such as the service IP, to detect change.
            base.UpdateItem(appliedConnection, newConnectionModel, folderUpdate, response);

            // The key chain is reconciled from the old and new ids before change detection.
            EnsureKeyChain(appliedConnection.KeyChainId, newConnectionModel.KeyChainId, newConnectionModel);

            // Any difference in service IP, management IP, protocol, user name or run-action user
            // counts as a connection-details change.
            var connectionDetailsChanged = newConnectionModel.ServiceIP != appliedConnection.ServiceIP
                || newConnectionModel.ManagementIP != appliedConnection.ManagementIP
                || newConnectionModel.Protocol != appliedConnection.Protocol
                || newConnectionModel.UserName != appliedConnection.UserName
                || newConnectionModel.RunActionUserId != appliedConnection.RunActionUserID;

            // The legacy ConnectVia value is compared with the model's data collector list to
            // detect a via-setting change.
            var viaSettingChanged = PolicyHelper.DoesCollectorsListDifferFromLegacyConnectVia(
                appliedConnection.ConnectVia, newConnectionModel.DataCollectors);

            // When nothing relevant changed, no change event is raised.
            if (!connectionDetailsChanged && !viaSettingChanged)
            {
                return;
            }

            // The event needs the live NetScaler record; when no record exists for the guid, the
            // change is dropped silently.
            var connectionRecord = GlobalRecordsCollectionV2.FindRecordByGuid(((BasicTreeItemModel)newConnectionModel).ObjectGuid) as paNetScalerConnection;
            if (connectionRecord == null)
            {
                return;
            }

            var changeEventArgs = new ExtensionConnectionSettingsChangedEventArgs
            {
                ConnectionDetailsChanged = connectionDetailsChanged,
                ViaSettinsChanged        = viaSettingChanged,
                ExtensionConnection      = connectionRecord,
                IsResponse               = response
            };

            folderUpdate.AddExtensionConnectionChange(changeEventArgs);
        }

        /// <summary>
        /// Process NetScaler connections changed event that fires when configuration was updated from Console
        /// </summary>
        /// <param name="configurationUpdateEventsArgs">The event args that contain the updates</param>
        /// <param name="eventsArgs">The parent event arguments for configuration updates.</param>
        public override void ProcessFolderChanged(ConfigurationUpdateEventsArgs configurationUpdateEventsArgs, FoldersUpdateData eventsArgs)
        {
            var changedConnections = new Dictionary<string, ExtensionConnectionSettingsChangedEventArgs>();
            // Pass one: modifications of existing connections mark their details as changed, keyed
            // by object guid.
            foreach (ConfigurationElementUpdateEventArgs update in configurationUpdateEventsArgs.GetCategoryUpdates("NetScalerConnection"))
            {
                if(update.UpdateType == UpdateRequestType.Update)
                {
                    var connection = update.ElementObject as cuNetScalerConnectionTreeItem;
                    if(connection == null)
                    {
                        continue;
                    }
                    // Connections added in this same update are skipped, so a new connection is
                    // not also reported as changed.
                    if(!eventsArgs.IsJustAdded(connection.ObjectGuid))
                    {
                        changedConnections[connection.ObjectGuid] = new ExtensionConnectionSettingsChangedEventArgs{ConnectionDetailsChanged = true, IsResponse = update.IsResponse};
                    }
                }
            }
            // Pass two: via updates merge into the entry from pass one for the same connection, so
            // one event can carry both flags.
            foreach (ConfigurationElementUpdateEventArgs update in configurationUpdateEventsArgs.GetCategoryUpdates("NetScalerConnectionVia"))
            {
                var connectionTreeItem = cuNetScalerConnectionTreeItem.GetItemFromViaUpdateEventArgs(update);
                if (connectionTreeItem == null)
                {
                    continue;
                }
                if(eventsArgs.IsJustAdded(connectionTreeItem.ObjectGuid))
                {
                    continue;
                }
                ExtensionConnectionSettingsChangedEventArgs changeEventArgs;
                if (!changedConnections.TryGetValue(connectionTreeItem.ObjectGuid, out changeEventArgs))
                {
                    changeEventArgs = new ExtensionConnectionSettingsChangedEventArgs();
                    changedConnections[connectionTreeItem.ObjectGuid] = changeEventArgs;
                }
                changeEventArgs.ViaSettinsChanged = true;
                // The response flag is overwritten by the via update, so the last update seen for
                // a connection decides it.
                changeEventArgs.IsResponse = update.IsResponse;
            }
            foreach (var change in changedConnections)
            {
                // Changes whose connection has no live record are discarded rather than reported
                // without one.
                var connection = GlobalRecordsCollectionV2.FindRecordByGuid(change.Key) as paNetScalerConnection;
                if(connection == null)
                {
                    continue;
                }
                change.Value.ExtensionConnection = connection;

                eventsArgs.AddExtensionConnectionChange(change.Value);
            }
        }
    }
}
