/*
 * Converts XD folder tree items (brokers, delivery groups, environments, farms and plain folders)
 * to and from their models, and adjusts a batch of folder updates before it is applied.
 * ApplyInstanceConfiguration makes three passes over the batch. The first renames ordinary folders
 * whose names clash with the XD root name. The second renames XD root-named folders to "EUC
 * Environments" and records the parents of environment folders. The third defines presets and adds
 * a farm folder for each environment site connection that has no such child. CreateItem and
 * ConvertToModel pair each model type with an item type in the same order, and FindFolderItem
 * reads the JSON's FolderType before choosing which model to deserialize into.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using Newtonsoft.Json.Linq;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ZalriVio_Legacy_Folder_Configs;
using CalnoRix.ZalriVio.Client.UM;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.UM;

namespace FolderTreeSync
{
    internal class XDFolderHandler : BasicFolderItemHandler<cuXDFolderTreeItem, XDFolderModel>
    {
        public XDFolderHandler(IComponentDependenciesProvider dependenciesProvider, IJsonSerializer jsonSerializer) : base(dependenciesProvider, jsonSerializer)
        {
        }

        /// <summary>
        /// These five types are exactly the cases DeserializeByItemType handles, so any other type
        /// passed to FindFolderItem ends in NotSupportedException.
        /// </summary>
        public override IEnumerable<FolderItemType> SupportedItemTypes
        {
            get
            {
                yield return FolderItemType.XDBroker;
                yield return FolderItemType.XDDeliveryGroup;
                yield return FolderItemType.XDEnvironment;
                yield return FolderItemType.XDFarm;
                yield return FolderItemType.XDFolder;
            }
        }

        public override void ApplyInstanceConfiguration(ConfigurationInstanceDescriptor instanceDescriptor, cuFolderTreeConfiguration configuration, BatchFolderUpdate batchUpdate)
        {
            // Each folder in Folders whose name counts as an XD root name gets "_Renamed"
            // appended, so a folder named N becomes "N_Renamed". The single item with the fixed
            // ObjectGuid below is left untouched. Changes are queued through UpdateItem rather
            // than written directly.
            foreach (cuFolderTreeItem folder in batchUpdate.Folders)
            {
                if (folder.ObjectGuid != "3D7D036F-E57D-4184-9AAE-F2E1D623381E")
                {
                    if (cuFolderTreeConfiguration.IsNameOfXDRootName(folder.sName))
                    {
                        var newName = folder.sName + "_Renamed";

                        batchUpdate.UpdateItem(folder, item => item.sName = newName);
                    }
                }
            }

            // Holds the ParentGuid of every environment-type XD folder seen in the next loop. The
            // site-connection loop checks connection keys against this set, and a HashSet means
            // duplicate parents collapse to one entry.
            var environmentParents = new HashSet<string>();

            foreach (var xdFolder in batchUpdate.XDFolders)
            {
                if (cuFolderTreeConfiguration.IsNameOfXDRootName(xdFolder.sName))
                {
                    // A folder already named "EUC Environments" skips the rest of this iteration,
                    // including the environment check below, so its ParentGuid is never added to
                    // environmentParents.
                    if (String.Equals(xdFolder.sName, "EUC Environments"))
                    {
                        continue;
                    }
                    batchUpdate.UpdateItem(xdFolder,
                                           item => item.sName = "EUC Environments");
                }

                if (xdFolder.FolderType == XDFolderTypes.Environment)
                {
                    environmentParents.Add(xdFolder.ParentGuid);
                }
            }

            // Presets are defined only after every rename above has been queued in the batch.
            foreach (var xdFolder in batchUpdate.XDFolders)
            {
                xdFolder.DefinePresets(batchUpdate);
            }

            foreach (var siteConnection in batchUpdate.XDSiteConnections)
            {
                siteConnection.DefinePresets(batchUpdate);

                // Only environment-type site connections can produce a farm folder. A farm is
                // created when the connection's key is not the parent of any environment folder.
                // For example, a connection with key K and no environment folder under K gets a
                // new farm folder built from K. If such a folder exists, nothing is added.
                if (siteConnection.eXDFolderTypes == ExtensionTypes.Environment)
                {
                    if (!environmentParents.Contains(siteConnection.GetKey()))
                    {
                        var farm = cuFolderTreeConfiguration.CreateFarmFolder(siteConnection.GetKey());
                        batchUpdate.AddFolderItem(farm);
                    }
                }
            }
        }

        public override void ApplyConfiguration(cuFolderTreeConfiguration configuration)
        {
            // Keeps an existing collection and replaces only null with an empty one, so
            // GetItemCollection does not return null once this has run.
            configuration.XDFolders = configuration.XDFolders ?? new KeyedConfigurationCollection<cuXDFolderTreeItem>();
        }

        protected override KeyedConfigurationCollection<cuXDFolderTreeItem> GetItemCollection(cuFolderTreeConfiguration configuration)
        {
            return configuration.XDFolders;
        }

        /// <summary>
        /// Chooses the item type from the model's runtime type in this fixed order. Any model
        /// matching none of the four tests, including a plain XDFolderModel, becomes a
        /// cuXDFolderTreeItem.
        /// </summary>
        protected override cuXDFolderTreeItem CreateItem(XDFolderModel model)
        {
            if (model is XDBrokerModel)
            {
                return new cuXDBrokerTreeItem();
            }
            if (model is XDDeliveryGroupModel)
            {
                return new cuXDDevliveryGroupTreeItem();
            }
            if (model is XDEnvironmentModel)
            {
                return new cuHorizonEnvItem();
            }
            if (model is XDFarmModel)
            {
                return new cuXDFarmTreeItem();
            }
            return new cuXDFolderTreeItem();
        }

        protected override void CopyModelToItem(cuXDFolderTreeItem item, XDFolderModel model)
        {
            ModelMapping.CopyXDFolder(item, model);
        }

        protected override FolderItemModel ConvertToModel(cuXDFolderTreeItem item)
        {
            // Each branch passes the same eleven values, taking view presets from
            // ModelMapping.GetViewPresets. Only the model type differs, and it mirrors the type
            // mapping in CreateItem.
            if (item is cuXDBrokerTreeItem)
            {
                return new XDBrokerModel(item.ParentGuid, item.sName, item.Description, item.ObjectGuid, item.ExcludeFromMonitor, item.SiteId, item.Weight, item.PreferredWeight, ModelMapping.GetViewPresets(item), item.OverridePresets, item.FolderType);
            }
            if (item is cuXDDevliveryGroupTreeItem)
            {
                return new XDDeliveryGroupModel(item.ParentGuid, item.sName, item.Description, item.ObjectGuid, item.ExcludeFromMonitor, item.SiteId, item.Weight, item.PreferredWeight, ModelMapping.GetViewPresets(item), item.OverridePresets, item.FolderType);
            }
            if (item is cuHorizonEnvItem)
            {
                return new XDEnvironmentModel(item.ParentGuid, item.sName, item.Description, item.ObjectGuid, item.ExcludeFromMonitor, item.SiteId, item.Weight, item.PreferredWeight, ModelMapping.GetViewPresets(item), item.OverridePresets, item.FolderType);
            }
            if (item is cuXDFarmTreeItem)
            {
                return new XDFarmModel(item.ParentGuid, item.sName, item.Description, item.ObjectGuid, item.ExcludeFromMonitor, item.SiteId, item.Weight, item.PreferredWeight, ModelMapping.GetViewPresets(item), item.OverridePresets, item.FolderType);
            }
            return new XDFolderModel(item.ParentGuid, item.sName, item.Description, item.ObjectGuid, item.ExcludeFromMonitor, item.SiteId, item.Weight, item.PreferredWeight, ModelMapping.GetViewPresets(item), item.OverridePresets, item.FolderType);
        }

        public override FolderItemModel FindFolderItem(string json, FolderItemType itemType)
        {
            var folderType = ReadFolderType(json);

            // For XDFolder requests, the stored FolderType overrides the requested type. Root and
            // XDBroker deserialize as XDBrokerModel, and XDDeliveryGroup deserializes as
            // XDDeliveryGroupModel. Any other folder type, or any other item type, falls through
            // to DeserializeByItemType. For example, itemType XDFolder with FolderType Root yields
            // an XDBrokerModel.
            if (itemType == FolderItemType.XDFolder && (folderType == XDFolderTypes.Root || folderType == XDFolderTypes.XDBroker || folderType == XDFolderTypes.XDDeliveryGroup))
            {
                return DeserializeByFolderType(json, folderType);
            }

            return DeserializeByItemType(json, itemType);
        }

        private XDFolderTypes ReadFolderType(string json)
        {
            // The lookup ignores case, so "folderType" also matches. JObject.Parse throws if the
            // text is not a JSON object.
            var folderTypeField = JObject.Parse(json).GetValue("FolderType", StringComparison.OrdinalIgnoreCase);

            if (folderTypeField == null)
            {
                throw new InvalidOperationException("Folder type field was not found in XD Folder item JSON");
            }

            // Converts the token to the enum. A value that cannot be converted makes ToObject
            // throw instead of returning a default.
            return folderTypeField.ToObject<XDFolderTypes>();
        }

        private FolderItemModel DeserializeByFolderType(string json, XDFolderTypes folderType)
        {
            switch (folderType)
            {
                case XDFolderTypes.Root:
                case XDFolderTypes.XDBroker:
                    return JsonSerializer.DeserializeFromJson<XDBrokerModel>(json);
                case XDFolderTypes.XDDeliveryGroup:
                    return JsonSerializer.DeserializeFromJson<XDDeliveryGroupModel>(json);
            }

            return JsonSerializer.DeserializeFromJson<XDFolderModel>(json);
        }

        private FolderItemModel DeserializeByItemType(string json, FolderItemType itemType)
        {
            switch (itemType)
            {
                case FolderItemType.XDBroker:
                    return JsonSerializer.DeserializeFromJson<XDBrokerModel>(json);
                case FolderItemType.XDDeliveryGroup:
                    return JsonSerializer.DeserializeFromJson<XDDeliveryGroupModel>(json);
                case FolderItemType.XDEnvironment:
                    return JsonSerializer.DeserializeFromJson<XDEnvironmentModel>(json);
                case FolderItemType.XDFarm:
                    return JsonSerializer.DeserializeFromJson<XDFarmModel>(json);
                case FolderItemType.XDFolder:
                    return JsonSerializer.DeserializeFromJson<XDFolderModel>(json);
            }

            // Reached only for an itemType outside the five cases above.
            throw new NotSupportedException("Tree item type is not supported by XDFolderHandler");
        }
    }
}
