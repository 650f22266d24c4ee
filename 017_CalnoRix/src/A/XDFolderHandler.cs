/*
 * Handles the XD folder family of a folder tree configuration: plain XD folders plus broker,
 * delivery group, environment and farm items, all stored in one XDFolders collection. During a
 * configuration instance update it renames stray root-named folders, normalizes root-named XD
 * folders to "EUC Environments", and defines presets for XD folders and site connections. It also
 * adds a smart folder item for each smart site connection that no smart XD folder names as its
 * parent. Concrete item and model classes are chosen by runtime type tests, and when reading JSON
 * the FolderType field can override the requested item type.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using Newtonsoft.Json.Linq;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents;
using System;
using System.Collections.Generic;
using static A.FolderItemModelHelper;
using FolderTreeSync;

namespace A
{
    ///<summary>
    /// It handles the XD folders of the folderTree configuration instance.
    ///</summary>
    class XDFolderHandler : LZP<cuXDFolderTreeItem, XDFolderModel>
    {
        public XDFolderHandler(IComponentDependenciesProvider componentDependenciesProvider, IJsonSerializer serializer)
            : base(componentDependenciesProvider, serializer)
        { }

        /// <summary>
        /// Five item types are routed to this one handler; the iterator yields them lazily in this
        /// order each time it is enumerated.
        /// </summary>
        public override IEnumerable<FolderItemType> SupportedFolderItemTypes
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

        public override void HandleConfigurationInstanceUpdate(ConfigurationInstanceDescriptor configurationUpgradeContext, cuFolderTreeConfiguration newConfiguration, BatchFolderUpdate batchUpdate)
        {
            foreach (var newStoreItem in batchUpdate.Folders)
            {
                // Any folder other than the one with this fixed ObjectGuid that carries an XD root
                // name gets "_Renamed" appended, as with NetScaler folders.
                if (newStoreItem.ObjectGuid != "3D7D036F-E57D-4184-9AAE-F2E1D623381E"
                    && cuFolderTreeConfiguration.IsNameOfXDRootName(newStoreItem.sName))
                {
                    var newName = $"{newStoreItem.sName}_Renamed";
                    batchUpdate.UpdateItem(newStoreItem, item => item.sName = newName);
                }
            }

            // Holds the ParentGuid of every smart XD folder. A site connection whose key is in
            // this set already has a smart folder under it and gets no generated one below.
            var farmLikeFolders = new HashSet<string>();

            foreach (var newXdFolder in batchUpdate.XDFolders)
            {
                // A root-named XD folder is renamed to "EUC Environments". If it already has
                // exactly that name (ordinal, case-sensitive), the whole iteration is skipped,
                // including the smart-folder check below.
                if(cuFolderTreeConfiguration.IsNameOfXDRootName(newXdFolder.sName))
                {
                    if (string.Equals(newXdFolder.sName, "EUC Environments"))
                    {
                        continue;
                    }

                    // After the rename is requested, control falls through, so a renamed smart
                    // folder still records its parent.
                    batchUpdate.UpdateItem(newXdFolder, item => item.sName = "EUC Environments");
                }

                if (newXdFolder.FolderType == XDFolderTypes.Smart)
                {
                    farmLikeFolders.Add(newXdFolder.ParentGuid);
                }
            }

            // Presets are defined in a separate pass, after every rename in the first pass has
            // been requested.
            foreach (var newXdFolder in batchUpdate.XDFolders)
            {
                newXdFolder.DefinePresets(batchUpdate);
            }

            foreach (var siteConnection in batchUpdate.XDSiteConnections)
            {
                siteConnection.DefinePresets(batchUpdate);

                // add smart folders for pure site connection
                if (siteConnection.eXDFolderTypes == ExtensionTypes.Smart
                    && !farmLikeFolders.Contains(siteConnection.GetKey()))
                {
                    var folderItem = cuFolderTreeConfiguration.GetConnectionNameV13ToAdd(siteConnection.GetKey());

                    batchUpdate.AddFolderItem(folderItem);
                }
            }
        }

        public override void PrepareConfiguration(cuFolderTreeConfiguration configuration)
        {
            // Creates an empty collection only when none exists; all five item kinds share it.
            configuration.XDFolders = configuration.XDFolders ?? new KeyedConfigurationCollection<cuXDFolderTreeItem>();
        }

        protected override KeyedConfigurationCollection<cuXDFolderTreeItem> GetConfigurationCollection(cuFolderTreeConfiguration configuration)
        {
            return configuration.XDFolders;
        }

        protected override cuXDFolderTreeItem PrepareConfigurationItem(XDFolderModel model)
        {
            // The model's runtime type picks the concrete tree item class, and the first matching
            // case wins. The default branch covers a plain XDFolderModel and any subclass not
            // listed here.
            switch (model)
            {
                case XDBrokerModel _:
                    return new cuXDBrokerTreeItem();

                case XDDeliveryGroupModel _:
                    return new cuXDDevliveryGroupTreeItem();

                case XDEnvironmentModel _:
                    return new cuHorizonEnvItem();

                case XDFarmModel _:
                    return new cuXDFarmTreeItem();

                default:
                    return new cuXDFolderTreeItem();
            }
        }
        protected override void UpdateItemFromParameters(cuXDFolderTreeItem item, XDFolderModel model)
        {
            ModelMapping.CopyXDFolder(item, model);
        }

        protected override FolderItemModel GetItemSettingsParameters(cuXDFolderTreeItem item)
        {
            // This mirrors PrepareConfigurationItem: the item's runtime class decides which model
            // is built. Every branch passes the same eleven fields, and LastChangeSet is not
            // carried.
            switch (item)
            {
                case cuXDBrokerTreeItem _:
                    return new XDBrokerModel(
                        item.ParentGuid,
                        item.sName,
                        item.Description,
                        item.ObjectGuid,
                        item.ExcludeFromMonitor,
                        item.SiteId,
                        item.Weight,
                        item.PreferredWeight,
                        ModelMapping.GetViewPresets(item),
                        item.OverridePresets,
                        item.FolderType);

                case cuXDDevliveryGroupTreeItem _:
                    return new XDDeliveryGroupModel(
                        item.ParentGuid,
                        item.sName,
                        item.Description,
                        item.ObjectGuid,
                        item.ExcludeFromMonitor,
                        item.SiteId,
                        item.Weight,
                        item.PreferredWeight,
                        ModelMapping.GetViewPresets(item),
                        item.OverridePresets,
                        item.FolderType);

                case cuHorizonEnvItem _:
                    return new XDEnvironmentModel(
                        item.ParentGuid,
                        item.sName,
                        item.Description,
                        item.ObjectGuid,
                        item.ExcludeFromMonitor,
                        item.SiteId,
                        item.Weight,
                        item.PreferredWeight,
                        ModelMapping.GetViewPresets(item),
                        item.OverridePresets,
                        item.FolderType);

                case cuXDFarmTreeItem _:
                    return new XDFarmModel(
                        item.ParentGuid,
                        item.sName,
                        item.Description,
                        item.ObjectGuid,
                        item.ExcludeFromMonitor,
                        item.SiteId,
                        item.Weight,
                        item.PreferredWeight,
                        ModelMapping.GetViewPresets(item),
                        item.OverridePresets,
                        item.FolderType);

                default:
                    return new XDFolderModel(
                        item.ParentGuid,
                        item.sName,
                        item.Description,
                        item.ObjectGuid,
                        item.ExcludeFromMonitor,
                        item.SiteId,
                        item.Weight,
                        item.PreferredWeight,
                        ModelMapping.GetViewPresets(item),
                        item.OverridePresets,
                        item.FolderType);
            }
        }

        public override FolderItemModel DeserializeFromJson(string json, FolderItemType type)
        {
            // The JSON is parsed on every call, so input without a FolderType field throws even
            // when the requested type alone would decide the model.
            var xdType  = GetXDFolderType(json);

            // The JSON's FolderType wins only when the requested type is XDFolder and FolderType
            // is DDC, ZDC or DeliveryGroup. For example, an XDFolder request with FolderType DDC
            // yields an XDBrokerModel, while an XDFarm request always yields an XDFarmModel.
            var useXDFolderType = type == FolderItemType.XDFolder
                                  && (xdType == XDFolderTypes.DDC
                                      || xdType == XDFolderTypes.ZDC
                                      || xdType == XDFolderTypes.DeliveryGroup);
            
            // Passing xdType (an XDFolderTypes value) selects the private overload, not this
            // public method, so there is no recursion.
            return !useXDFolderType ? DeserializeFromJsonByItemType(json, type) : DeserializeFromJson(json, xdType);
        }

        /// <summary>
        /// Reads FolderType case-insensitively and converts it with Json.NET's ToObject, which
        /// accepts an enum name or its numeric value. Malformed JSON makes JObject.Parse throw.
        /// </summary>
        private XDFolderTypes GetXDFolderType(string json)
        {
            var jsonObject = JObject.Parse(json);
            var typeValue = jsonObject.GetValue("FolderType", StringComparison.OrdinalIgnoreCase);
            if (typeValue == null)
            {
                throw new InvalidOperationException("Folder type field was not found in XD Folder item JSON");
            }

            return typeValue.ToObject<XDFolderTypes>();
        }

        /// <summary>
        /// DDC and ZDC both map to XDBrokerModel, and DeliveryGroup maps to XDDeliveryGroupModel.
        /// Any other value falls back to XDFolderModel, though the public method calls this only
        /// with those three.
        /// </summary>
        private FolderItemModel DeserializeFromJson(string json, XDFolderTypes type)
        {
            switch (type)
            {
                case XDFolderTypes.DDC:
                case XDFolderTypes.ZDC:
                    return JsonSerializer.DeserializeFromJson<XDBrokerModel>(json);

                case XDFolderTypes.DeliveryGroup:
                    return JsonSerializer.DeserializeFromJson<XDDeliveryGroupModel>(json);

                default:
                    return JsonSerializer.DeserializeFromJson<XDFolderModel>(json);
            }
        }
        private FolderItemModel DeserializeFromJsonByItemType(string json, FolderItemType type)
        {
            // Each of the five supported item types maps to its own model class; any other type
            // falls out of the switch to the throw below.
            switch (type)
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

            throw new NotSupportedException("Tree item type is not supported by XDFolderHandler");
        }
    }
}
