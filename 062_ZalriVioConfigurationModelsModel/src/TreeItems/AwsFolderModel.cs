/*
 * Describes an AWS folder in the configuration tree by forwarding the common tree-item values to
 * BasicFolderModel and adding only an AWSFolderType, kept readonly and read through FolderType.
 */
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;

namespace ZalriVio.ConfigurationModels.Models.TreeItems
{
    public class AwsFolderModel : BasicFolderModel
    {
        private readonly AWSFolderType _folderType;

        public AwsFolderModel(
            string parentGuid,
            string name,
            string description,
            string objectGuid,
            int excludeFromMonitor,
            string siteId,
            int weight,
            double preferredWeight,
            IEnumerable<ViewPresetModel> viewPresets,
            bool overridePresets,
            AWSFolderType folderType
        ) : base(parentGuid, name, description, objectGuid, excludeFromMonitor, siteId, weight, preferredWeight,
            viewPresets, overridePresets)
        {
            _folderType = folderType;
        }

        /// <summary>
        /// AwsConnectionModel overrides this with AwsConnection, so filtering on AwsFolder does not
        /// pick up connections even though they derive from this class.
        /// </summary>
        public override FolderItemType ItemType => FolderItemType.AwsFolder;
        public AWSFolderType FolderType => _folderType;
    }
}
