/*
 * Extends the NetScaler folder model into a connection node. The twelve folder arguments go to
 * NetScalerFolderModel, and the service and management addresses, protocol, user name, run-action
 * user id, data collector list and key chain id are stored unchanged in readonly fields. All of
 * them are strings except the collection, and none is parsed or validated here.
 */
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;

namespace ZalriVio.ConfigurationModels.Models.TreeItems
{
    public class NetScalerConnectionModel : NetScalerFolderModel
    {
        private readonly string _serviceIP;
        private readonly string _managementIP;
        private readonly string _protocol;
        private readonly string _userName;
        private readonly string _runActionUserId;
        private readonly IReadOnlyCollection<DataCollectorSettingsModel> _dataCollectors;
        private readonly string _keyChainId;

        /// <summary>
        /// keyChainId comes last, after dataCollectors, while LinuxDCConnectionModel takes its key
        /// chain id before the collection. Positional callers must follow each class's own order,
        /// because the compiler cannot catch a swap between same-typed string arguments such as
        /// serviceIP and managementIP.
        /// </summary>
        public NetScalerConnectionModel(string parentGuid, string name, string description, string objectGuid, int excludeFromMonitor, string siteId, int weight, double preferredWeight, IEnumerable<ViewPresetModel> viewPresets, bool overridePresets, NetScalerFolderType folderType, long lastChangeSet, string serviceIP, string managementIP, string protocol, string userName, string runActionUserId, IReadOnlyCollection<DataCollectorSettingsModel> dataCollectors, string keyChainId)
            : base(parentGuid, name, description, objectGuid, excludeFromMonitor, siteId, weight, preferredWeight, viewPresets, overridePresets, folderType, lastChangeSet)
        {
            _serviceIP = serviceIP;
            _managementIP = managementIP;
            _protocol = protocol;
            _userName = userName;
            _runActionUserId = runActionUserId;
            // Stored by reference, not copied, so the property reflects later changes made to the
            // same collection elsewhere.
            _dataCollectors = dataCollectors;
            _keyChainId = keyChainId;
        }

        /// <summary>
        /// Replaces the NetScalerFolder kind reported by the base class.
        /// </summary>
        public override FolderItemType ItemType => FolderItemType.NetScalerConnection;

        public string ServiceIP => _serviceIP;
        public string ManagementIP => _managementIP;
        public string Protocol => _protocol;
        public string UserName => _userName;
        public string RunActionUserId => _runActionUserId;
        public IReadOnlyCollection<DataCollectorSettingsModel> DataCollectors => _dataCollectors;
        public string KeyChainId => _keyChainId;
    }
}
