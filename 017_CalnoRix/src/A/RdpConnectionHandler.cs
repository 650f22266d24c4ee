/*
 * Keeps the RDP connections of a folder tree configuration in step with their RdpConnectionModel
 * form. During a configuration instance update it logs a warning for each RDP connection whose
 * parent is missing from the batch and removes it. The other overrides make sure the
 * RDPConnections collection exists, expose it to the base class, and map items to and from models.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents;
using System;
using System.Collections.Generic;
using FolderTreeSync;

namespace A
{
    ///<summary>
    /// It handles the RDP connections of the folderTree configuration instance.
    ///</summary>
    class RdpConnectionHandler : LZP<cuRDPConnectionTreeItem, RdpConnectionModel>
    {
        /// <summary>
        /// Logger named "A.RIP"; in this class it is used only for the warning about a connection
        /// with a missing parent.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger("A.RIP");

        public RdpConnectionHandler(IComponentDependenciesProvider componentDependenciesProvider, IJsonSerializer serializer)
            : base(componentDependenciesProvider, serializer)
        { }

        public override IEnumerable<FolderItemType> SupportedFolderItemTypes => new FolderItemType[] { FolderItemType.RdpConnection };

        public override void HandleConfigurationInstanceUpdate(ConfigurationInstanceDescriptor configurationUpgradeContext, cuFolderTreeConfiguration newConfiguration, BatchFolderUpdate batchUpdate)
        {
            foreach (var newRdpConnection in batchUpdate.RdpConnections)
            {
                // A connection is removed only when all three conditions hold: its ParentGuid is
                // non-empty, it differs from the string form of Guid.Empty, and the batch has no
                // folder with that GUID. The comparison with Guid.Empty is an ordinal string
                // compare.
                if (!string.IsNullOrEmpty(newRdpConnection.ParentGuid)
                  && newRdpConnection.ParentGuid != Guid.Empty.ToString()
                  && !batchUpdate.TryGetFolder(newRdpConnection.ParentGuid, out cuFolderTreeItem folderTreeItem))
                {
                    // ObjectGuid and Path are logged before removal, so the dropped item can still
                    // be identified afterwards.
                    logger.Warn($"Deleting RDP connection with missing parent: " +
                        $"{newRdpConnection.ObjectGuid}, {newRdpConnection.Path}");

                    // The connection is taken out of the batch itself rather than just skipped, so
                    // it does not reach the resulting configuration through this batch.
                    batchUpdate.RemoveFolderItem(newRdpConnection);
                }
            }
        }       

        public override void PrepareConfiguration(cuFolderTreeConfiguration configuration)
        {
            // Creates an empty collection only when none exists, keeping any loaded connections.
            configuration.RDPConnections = configuration.RDPConnections ?? new KeyedConfigurationCollection<cuRDPConnectionTreeItem>();
        }

        protected override KeyedConfigurationCollection<cuRDPConnectionTreeItem> GetConfigurationCollection(cuFolderTreeConfiguration configuration)
        {
            return configuration.RDPConnections;
        }

        protected override void UpdateItemFromParameters(cuRDPConnectionTreeItem item, RdpConnectionModel model)
        {            
            ModelMapping.CopyRdpConnection(item, model);
        }

        protected override FolderItemModel GetItemSettingsParameters(cuRDPConnectionTreeItem item)
        {
            // Only the eight common tree item fields are passed; unlike the folder models, no
            // presets, folder type or change set are carried.
            return new RdpConnectionModel(
               item.ParentGuid,
               item.sName,
               item.Description,
               item.ObjectGuid,
               item.ExcludeFromMonitor,
               item.SiteId,
               item.Weight,
               item.PreferredWeight);
        }
    }
}
