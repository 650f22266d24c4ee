/*
 * Models a NetScaler folder node as an immutable object. Common folder data goes to
 * BasicFolderModel, and the folder type and a change-set number are stored in readonly fields and
 * returned as given.
 */
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;

namespace ZalriVio.ConfigurationModels.Models.TreeItems
{
    public class NetScalerFolderModel : BasicFolderModel
    {
        private readonly NetScalerFolderType _folderType;
        private readonly long _lastChangeSet;

        public NetScalerFolderModel(string parentGuid, string name, string description, string objectGuid, int excludeFromMonitor, string siteId, int weight, double preferredWeight, IEnumerable<ViewPresetModel> viewPresets, bool overridePresets, NetScalerFolderType folderType, long lastChangeSet)
            : base(parentGuid, name, description, objectGuid, excludeFromMonitor, siteId, weight, preferredWeight, viewPresets, overridePresets)
        {
            _folderType = folderType;
            _lastChangeSet = lastChangeSet;
        }

        /// <summary>
        /// Overridden again by NetScalerConnectionModel, so ItemType tells a plain folder from a
        /// connection even though both expose FolderType.
        /// </summary>
        public override FolderItemType ItemType => FolderItemType.NetScalerFolder;

        public NetScalerFolderType FolderType => _folderType;
        public long LastChangeSet => _lastChangeSet;
    }
}
