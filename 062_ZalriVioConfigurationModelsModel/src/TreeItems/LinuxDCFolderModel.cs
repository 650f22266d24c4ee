/*
 * Models a Linux data-collector folder node as an immutable object. Shared folder arguments go to
 * BasicFolderModel, while the folder type and a change-set number are held in readonly fields and
 * returned as given.
 */
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;

namespace ZalriVio.ConfigurationModels.Models.TreeItems
{
    public class LinuxDCFolderModel : BasicFolderModel
    {
        private readonly LinuxDCFolderType _folderType;
        private readonly long _lastChangeSet;

        public LinuxDCFolderModel(string parentGuid, string name, string description, string objectGuid, int excludeFromMonitor, string siteId, int weight, double preferredWeight, IEnumerable<ViewPresetModel> viewPresets, bool overridePresets, LinuxDCFolderType folderType, long lastChangeSet)
            : base(parentGuid, name, description, objectGuid, excludeFromMonitor, siteId, weight, preferredWeight, viewPresets, overridePresets)
        {
            _folderType = folderType;
            _lastChangeSet = lastChangeSet;
        }

        /// <summary>
        /// Left as an overridable override so that LinuxDCConnectionModel can report its own kind
        /// while still inheriting FolderType and LastChangeSet.
        /// </summary>
        public override FolderItemType ItemType => FolderItemType.LinuxDCFolder;
        public LinuxDCFolderType FolderType => _folderType;
        public long LastChangeSet => _lastChangeSet;
    }
}
