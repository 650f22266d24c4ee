/*
 * Groups the XD tree-node models and one settings value. XDFolderModel adds a folder type to
 * BasicFolderModel. Four subclasses reuse its constructor unchanged and differ only in the
 * ItemType they report. XDSiteConnectionModel extends it with connection, credential, failover,
 * proxy, sync, collection-rule and black-hole settings. Every class stores its constructor
 * arguments in readonly fields behind getter-only properties, so an instance cannot change after
 * construction.
 */
using System;
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;

namespace ZalriVio.ConfigurationModels.Models.TreeItems
{
    /// <summary>
    /// Immutable pair of a TimeSpan interval and an integer count of failed connection attempts,
    /// held by XDSiteConnectionModel through BlackHoleSettings.
    /// </summary>
    public class XDBlackHoleSettingsModel
    {
        private readonly TimeSpan _connectionAttemptsInterval;
        private readonly int _failedConnectionAttemptsNumber;

        /// <summary>
        /// Both values are stored without range checks, so a zero or negative interval or count is
        /// kept as passed.
        /// </summary>
        public XDBlackHoleSettingsModel(TimeSpan connectionAttemptsInterval, int failedConnectionAttemptsNumber)
        {
            _connectionAttemptsInterval = connectionAttemptsInterval;
            _failedConnectionAttemptsNumber = failedConnectionAttemptsNumber;
        }

        public TimeSpan ConnectionAttemptsInterval => _connectionAttemptsInterval;
        public int FailedConnectionAttemptsNumber => _failedConnectionAttemptsNumber;
    }

    /// <summary>
    /// Adds no fields. It differs from XDFolderModel only in the ItemType it returns, and
    /// folderType is passed through untouched, so a broker can carry any XDFolderTypes value.
    /// </summary>
    public class XDBrokerModel : XDFolderModel
    {
        public XDBrokerModel(string parentGuid, string name, string description, string objectGuid, int excludeFromMonitor, string siteId, int weight, double preferredWeight, IEnumerable<ViewPresetModel> viewPresets, bool overridePresets, XDFolderTypes folderType)
            : base(parentGuid, name, description, objectGuid, excludeFromMonitor, siteId, weight, preferredWeight, viewPresets, overridePresets, folderType)
        {
        }

        public override FolderItemType ItemType => FolderItemType.XDBroker;
    }

    /// <summary>
    /// Same shape as XDBrokerModel. Only the reported ItemType differs.
    /// </summary>
    public class XDDeliveryGroupModel : XDFolderModel
    {
        public XDDeliveryGroupModel(string parentGuid, string name, string description, string objectGuid, int excludeFromMonitor, string siteId, int weight, double preferredWeight, IEnumerable<ViewPresetModel> viewPresets, bool overridePresets, XDFolderTypes folderType)
            : base(parentGuid, name, description, objectGuid, excludeFromMonitor, siteId, weight, preferredWeight, viewPresets, overridePresets, folderType)
        {
        }

        public override FolderItemType ItemType => FolderItemType.XDDeliveryGroup;
    }

    /// <summary>
    /// Same shape as XDBrokerModel, reporting the XDEnvironment kind.
    /// </summary>
    public class XDEnvironmentModel : XDFolderModel
    {
        public XDEnvironmentModel(string parentGuid, string name, string description, string objectGuid, int excludeFromMonitor, string siteId, int weight, double preferredWeight, IEnumerable<ViewPresetModel> viewPresets, bool overridePresets, XDFolderTypes folderType)
            : base(parentGuid, name, description, objectGuid, excludeFromMonitor, siteId, weight, preferredWeight, viewPresets, overridePresets, folderType)
        {
        }

        public override FolderItemType ItemType => FolderItemType.XDEnvironment;
    }

    /// <summary>
    /// Same shape as XDBrokerModel, reporting the XDFarm kind.
    /// </summary>
    public class XDFarmModel : XDFolderModel
    {
        public XDFarmModel(string parentGuid, string name, string description, string objectGuid, int excludeFromMonitor, string siteId, int weight, double preferredWeight, IEnumerable<ViewPresetModel> viewPresets, bool overridePresets, XDFolderTypes folderType)
            : base(parentGuid, name, description, objectGuid, excludeFromMonitor, siteId, weight, preferredWeight, viewPresets, overridePresets, folderType)
        {
        }

        public override FolderItemType ItemType => FolderItemType.XDFarm;
    }

    /// <summary>
    /// Base for every XD node in this file. It forwards the shared folder arguments to
    /// BasicFolderModel and stores the XDFolderTypes value that all subclasses expose through
    /// FolderType.
    /// </summary>
    public class XDFolderModel : BasicFolderModel
    {
        private readonly XDFolderTypes _folderType;

        public XDFolderModel(string parentGuid, string name, string description, string objectGuid, int excludeFromMonitor, string siteId, int weight, double preferredWeight, IEnumerable<ViewPresetModel> viewPresets, bool overridePresets, XDFolderTypes folderType)
            : base(parentGuid, name, description, objectGuid, excludeFromMonitor, siteId, weight, preferredWeight, viewPresets, overridePresets)
        {
            _folderType = folderType;
        }

        /// <summary>
        /// Overridden by each subclass here, so only a plain XDFolderModel instance reports
        /// XDFolder.
        /// </summary>
        public override FolderItemType ItemType => FolderItemType.XDFolder;

        public XDFolderTypes FolderType => _folderType;
    }

    /// <summary>
    /// Connection node for an XD site. It keeps FolderType from XDFolderModel and adds fifteen
    /// readonly values, several of which are nested models such as
    /// ObviNexCollectionRulesSettingsModel and XDBlackHoleSettingsModel.
    /// </summary>
    public class XDSiteConnectionModel : XDFolderModel
    {
        private readonly string _url;
        private readonly string _accountName;
        private readonly string _runActionUserId;
        private readonly long _lastChangeSet;
        private readonly ExtensionTypes _xdFolderType;
        private readonly IReadOnlyCollection<DataCollectorSettingsModel> _dataCollectors;
        private readonly HypervisorAttributesModel _xenDesktopAttributes;
        private readonly IReadOnlyCollection<FailoverItemModel> _failovers;
        private readonly string _keyChainId;
        private readonly bool _isHorizonStandard;
        private readonly ProxySettingsModel _proxySettings;
        private readonly FolderSyncSettingsModel _folderSyncSettings;
        private readonly TreeItems.ObviNex.ObviNexCollectionRulesSettingsModel _obviNexCollectionRules;
        private readonly XDBlackHoleSettingsModel _blackHoleSettings;
        private readonly HorizonUagSettingsModel _horizonUagSettings;

        /// <summary>
        /// Takes twenty-six positional arguments. The first eleven go to XDFolderModel, and the
        /// rest are stored one-to-one without null checks, so a missing nested settings object
        /// shows up as a null property.
        /// </summary>
        public XDSiteConnectionModel(string parentGuid, string name, string description, string objectGuid, int excludeFromMonitor, string siteId, int weight, double preferredWeight, IEnumerable<ViewPresetModel> viewPresets, bool overridePresets, XDFolderTypes folderType, string url, string accountName, string runActionUserId, long lastChangeSet, ExtensionTypes xdFolderType, IReadOnlyCollection<DataCollectorSettingsModel> dataCollectors, HypervisorAttributesModel xenDesktopAttributes, IReadOnlyCollection<FailoverItemModel> failovers, string keyChainId, bool isHorizonStandard, ProxySettingsModel proxySettings, FolderSyncSettingsModel folderSyncSettings, TreeItems.ObviNex.ObviNexCollectionRulesSettingsModel obviNexCollectionRules, XDBlackHoleSettingsModel blackHoleSettings, HorizonUagSettingsModel horizonUagSettings)
            : base(parentGuid, name, description, objectGuid, excludeFromMonitor, siteId, weight, preferredWeight, viewPresets, overridePresets, folderType)
        {
            _url = url;
            _accountName = accountName;
            _runActionUserId = runActionUserId;
            _lastChangeSet = lastChangeSet;
            // This ExtensionTypes value is separate from the XDFolderTypes value held by the base
            // class, so XDFolderType and FolderType can hold unrelated values.
            _xdFolderType = xdFolderType;
            // Both collections are kept by reference, not copied, so changes made to them
            // elsewhere show through DataCollectors and Failovers.
            _dataCollectors = dataCollectors;
            _xenDesktopAttributes = xenDesktopAttributes;
            _failovers = failovers;
            _keyChainId = keyChainId;
            _isHorizonStandard = isHorizonStandard;
            _proxySettings = proxySettings;
            _folderSyncSettings = folderSyncSettings;
            // The rules object carries a filter subject, inclusion, exclusion and cloud-connector
            // inclusion filters, and an unassigned-machines flag, each of which is itself
            // immutable.
            _obviNexCollectionRules = obviNexCollectionRules;
            _blackHoleSettings = blackHoleSettings;
            _horizonUagSettings = horizonUagSettings;
        }

        /// <summary>
        /// Replaces the XDFolder kind, so code switching on ItemType treats this node as a
        /// connection.
        /// </summary>
        public override FolderItemType ItemType => FolderItemType.XDSiteConnection;

        public string Url => _url;
        public string AccountName => _accountName;
        public string RunActionUserId => _runActionUserId;
        public long LastChangeSet => _lastChangeSet;
        /// <summary>
        /// Returns the ExtensionTypes value, not the base class's XDFolderTypes, despite the
        /// similar name.
        /// </summary>
        public ExtensionTypes XDFolderType => _xdFolderType;
        public IReadOnlyCollection<DataCollectorSettingsModel> DataCollectors => _dataCollectors;
        public HypervisorAttributesModel XenDesktopAttributes => _xenDesktopAttributes;
        public IReadOnlyCollection<FailoverItemModel> Failovers => _failovers;
        public string KeyChainId => _keyChainId;
        public bool IsHorizonStandard => _isHorizonStandard;
        public ProxySettingsModel ProxySettings => _proxySettings;
        public FolderSyncSettingsModel FolderSyncSettings => _folderSyncSettings;
        public TreeItems.ObviNex.ObviNexCollectionRulesSettingsModel ObviNexCollectionRules => _obviNexCollectionRules;
        public XDBlackHoleSettingsModel BlackHoleSettings => _blackHoleSettings;
        public HorizonUagSettingsModel HorizonUagSettings => _horizonUagSettings;
    }
}
