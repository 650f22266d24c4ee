namespace FolderTreeSync
{
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client;
using ZalriVio.ConfigurationModels.Models.TreeItems;


    /// <summary>
    /// Handles only RDPConnection folder items, mapping cuRDPConnectionTreeItem entries to
    /// RdpConnectionModel for the shared configuration models.
    /// </summary>
    internal class RdpConnectionFolderSync : BasicFolderItemHandler<cuRDPConnectionTreeItem, RdpConnectionModel>
    {
        private readonly static log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        public RdpConnectionFolderSync(IComponentDependenciesProvider dependenciesProvider, IJsonSerializer jsonSerializer) : base(dependenciesProvider, jsonSerializer)
        {

        }

        #region <IFolderTreeConfigurationHandler>

        /// <summary>
        /// Gets an object which specifies a list of data types managed by this object.
        /// </summary>
        public override IEnumerable<ZalriVio.Common.Enums.FolderItemType> SupportedItemTypes
        {
            get
            {
                // The only type reported, so this handler is not asked about folders or other item
                // kinds.
                yield return ZalriVio.Common.Enums.FolderItemType.RdpConnection;
            }
        }

        /// <summary>
        /// Called after a configuration instance has been deserialized.
        /// This is a good place to move item between collections or update
        /// old properties.
        /// </summary>
        public override void ApplyInstanceConfiguration(ConfigurationInstanceDescriptor descriptor, cuFolderTreeConfiguration configuration, BatchFolderUpdate batchUpdate)
        {
            // Check for RDP connections with missing parents and delete them
            foreach (cuRDPConnectionTreeItem rdpConnection in batchUpdate.RdpConnections)
            {
                // Connections with no parent GUID, or the all-zero GUID, count as top level and
                // are kept; only a named parent that cannot be found triggers deletion.
                if (!string.IsNullOrEmpty(rdpConnection.ParentGuid) && rdpConnection.ParentGuid != Guid.Empty.ToString())
                {
                    if (!batchUpdate.TryGetFolder(rdpConnection.ParentGuid, out cuFolderTreeItem parentFolder))
                    {
                        Log.Warn("Deleting RDP connection with missing parent: " + rdpConnection.ObjectGuid + ", " + rdpConnection.Path);
                        // Removal goes through the batch rather than the collection being
                        // enumerated, so the loop over RdpConnections is not modified while it
                        // runs.
                        batchUpdate.RemoveFolderItem(rdpConnection);
                    }
                }
            }
        }

        /// <summary>
        /// Ensure that the cuFolderTreeConfiguration object is correct
        /// </summary>
        public override void ApplyConfiguration(cuFolderTreeConfiguration configuration)
        {
            // In case the data on the disk was generated with an old version that does not
            // include the new property, prepare it to contain an empty collection. 
            configuration.RDPConnections = configuration.RDPConnections ?? new KeyedConfigurationCollection<cuRDPConnectionTreeItem>();
        }

        /// <summary>
        /// Returns RDPConnections as stored; after ApplyConfiguration has run it is never null.
        /// </summary>
        protected override KeyedConfigurationCollection<cuRDPConnectionTreeItem> GetItemCollection(cuFolderTreeConfiguration configuration)
        {
            return configuration.RDPConnections;
        }

        protected override void CopyModelToItem(cuRDPConnectionTreeItem item, RdpConnectionModel model)
        {
            ModelMapping.CopyRdpConnection(item, model);
        }

        protected override ZalriVio.ConfigurationModels.Models.SharedModels.FolderItemModel ConvertToModel(cuRDPConnectionTreeItem item)
        {
            // Arguments are positional, so their order must match the RdpConnectionModel
            // constructor; sName fills the name slot.
            return new RdpConnectionModel(item.ParentGuid, item.sName, item.Description, item.ObjectGuid, item.ExcludeFromMonitor, item.SiteId, item.Weight, item.PreferredWeight);
        }
        #endregion
    }
}
