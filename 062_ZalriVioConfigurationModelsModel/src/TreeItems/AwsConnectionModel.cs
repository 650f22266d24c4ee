/*
 * Holds the settings of one AWS connection as a tree item. Its constructor hands the shared tree
 * and folder values up to AwsFolderModel and keeps the connection-specific values in readonly
 * fields. Every value is fixed at construction and read back through getter-only properties, so
 * changing one means building a new instance. No argument is checked, so nulls and any numbers are
 * stored exactly as given.
 */
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;

namespace ZalriVio.ConfigurationModels.Models.TreeItems
{
    /// <summary>
    /// Derives from AwsFolderModel, so code that accepts the base type also accepts a connection,
    /// but the connection reports its own ItemType.
    /// </summary>
    public class AwsConnectionModel : AwsFolderModel
    {
        private readonly string _regionDisplayName;
        private readonly string _serviceUrl;
        private readonly string _accessKey;
        private readonly int _regionIndex;
        private readonly string _accountName;
        private readonly string _runActionUserId;
        private readonly long _lastChangeSet;
        /// <summary>
        /// Keeps the same reference the caller passed, not a copy, so a caller still holding a
        /// mutable collection behind this interface can change what DataCollectors returns.
        /// </summary>
        private readonly IReadOnlyCollection<DataCollectorSettingsModel> _dataCollectors;
        private readonly string _keyChainId;
        private readonly int _awsConnectionType;

        /// <summary>
        /// The first eleven parameters go unchanged and in the same order to AwsFolderModel; the
        /// remaining ten fill this class's fields one for one.
        /// </summary>
        public AwsConnectionModel(string parentGuid,
            string name,
            string description,
            string objectGuid,
            int excludeFromMonitor,
            string siteId,
            int weight,
            double preferredWeight,
            IEnumerable<ViewPresetModel> viewPresets,
            bool overridePresets,
            AWSFolderType folderType,
            string regionDisplayName,
            string serviceUrl,
            string accessKey,
            int regionIndex,
            string accountName,
            string runActionUserId,
            long lastChangeSet,
            IReadOnlyCollection<DataCollectorSettingsModel> dataCollectors,
            string keyChainId,
            int awsConnectionType
        ) : base(parentGuid,
            name,
            description,
            objectGuid,
            excludeFromMonitor,
            siteId,
            weight,
            preferredWeight,
            viewPresets,
            overridePresets,
            folderType)
        {
            _regionDisplayName = regionDisplayName;
            _serviceUrl = serviceUrl;
            _accessKey = accessKey;
            _regionIndex = regionIndex;
            _accountName = accountName;
            _runActionUserId = runActionUserId;
            _lastChangeSet = lastChangeSet;
            _dataCollectors = dataCollectors;
            _keyChainId = keyChainId;
            _awsConnectionType = awsConnectionType;
        }

        /// <summary>
        /// Replaces the AwsFolder value set in AwsFolderModel, so a connection reports
        /// AwsConnection even though it also carries a FolderType.
        /// </summary>
        public override FolderItemType ItemType => FolderItemType.AwsConnection;
        public string RegionDisplayName => _regionDisplayName;
        public string ServiceUrl => _serviceUrl;
        public string AccessKey => _accessKey;
        public int RegionIndex => _regionIndex;
        public string AccountName => _accountName;
        public string RunActionUserId => _runActionUserId;
        public long LastChangeSet => _lastChangeSet;
        public IReadOnlyCollection<DataCollectorSettingsModel> DataCollectors => _dataCollectors;
        public string KeyChainId => _keyChainId;
        public int AwsConnectionType => _awsConnectionType;
    }
}
