/*
 * A folder tree item that adds nothing of its own: the constructor passes all ten arguments
 * unchanged to BasicFolderModel, and the only override fixes ItemType to Folder.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using System.Collections.Generic;

namespace ZalriVio.ConfigurationModels.Models.TreeItems
{
    public class FolderModel : BasicFolderModel
    {
        public FolderModel(
            string parentGuid,
            string name,
            string description,
            string objectGuid,
            int excludeFromMonitor,
            string siteId,
            int weight,
            double preferredWeight,
            IEnumerable<ViewPresetModel> viewPresets,
            bool overridePresets)
            : base(
                parentGuid,
                name,
                description,
                objectGuid,
                excludeFromMonitor,
                siteId,
                weight,
                preferredWeight,
                viewPresets,
                overridePresets)
        {
        }

        /// <summary>
        /// The value is the same for every instance, so code that reads ItemType can identify a
        /// plain folder without a type check.
        /// </summary>
        public override FolderItemType ItemType => FolderItemType.Folder;
    }
}
