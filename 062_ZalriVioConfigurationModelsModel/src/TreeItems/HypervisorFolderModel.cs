/*
 * Describes a hypervisor folder node in the configuration tree as an immutable object. The
 * constructor forwards the ten shared folder arguments to BasicFolderModel and keeps the folder
 * type, object key and hypervisor id in readonly fields, which the getter-only properties return
 * unchanged.
 */
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;

namespace ZalriVio.ConfigurationModels.Models.TreeItems
{
    public class HypervisorFolderModel : BasicFolderModel
    {
        private readonly HFolderType _folderType;
        private readonly string _hyperObjectKey;
        private readonly string _hypervisorId;

        public HypervisorFolderModel(string parentGuid, string name, string description, string objectGuid, int excludeFromMonitor, string siteId, int weight, double preferredWeight, IEnumerable<ViewPresetModel> viewPresets, bool overridePresets, HFolderType folderType, string hyperObjectKey, string hypervisorId)
            : base(parentGuid, name, description, objectGuid, excludeFromMonitor, siteId, weight, preferredWeight, viewPresets, overridePresets)
        {
            // None of the three values is checked, so a null key or id is stored as given and
            // comes back through its property.
            _folderType = folderType;
            _hyperObjectKey = hyperObjectKey;
            _hypervisorId = hypervisorId;
        }

        /// <summary>
        /// The kind is fixed by the class and does not depend on the folderType argument.
        /// </summary>
        public override FolderItemType ItemType => FolderItemType.HypervisorFolder;

        public HFolderType FolderType => _folderType;
        public string HyperObjectKey => _hyperObjectKey;
        public string HypervisorId => _hypervisorId;
    }
}
