/*
 * Turns the Linux data-collector folder model into a connection node. The constructor passes the
 * twelve folder arguments, including folder type and change set, up to LinuxDCFolderModel. It
 * keeps a user name, a key chain id and a data collector list in readonly fields that getter-only
 * properties expose.
 */
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;

namespace ZalriVio.ConfigurationModels.Models.TreeItems
{
    public class LinuxDCConnectionModel : LinuxDCFolderModel
    {
        private readonly string _userName;
        private readonly string _keyChainId;
        private readonly IReadOnlyCollection<DataCollectorSettingsModel> _dataCollectors;

        public LinuxDCConnectionModel(string parentGuid, string name, string description, string objectGuid, int excludeFromMonitor, string siteId, int weight, double preferredWeight, IEnumerable<ViewPresetModel> viewPresets, bool overridePresets, LinuxDCFolderType folderType, long lastChangeSet, string userName, string keyChainId, IReadOnlyCollection<DataCollectorSettingsModel> dataCollectors)
            : base(parentGuid, name, description, objectGuid, excludeFromMonitor, siteId, weight, preferredWeight, viewPresets, overridePresets, folderType, lastChangeSet)
        {
            _userName = userName;
            _keyChainId = keyChainId;
            // The collection reference is stored as passed, not copied, so DataCollectors shows
            // any later change made to that same collection through another reference.
            _dataCollectors = dataCollectors;
        }

        /// <summary>
        /// Overrides the LinuxDCFolder value set in the base class, so a connection reports
        /// LinuxDCConnection even though it is also a LinuxDCFolderModel.
        /// </summary>
        public override FolderItemType ItemType => FolderItemType.LinuxDCConnection;

        public string UserName => _userName;
        public string KeyChainId => _keyChainId;
        public IReadOnlyCollection<DataCollectorSettingsModel> DataCollectors => _dataCollectors;
    }
}
