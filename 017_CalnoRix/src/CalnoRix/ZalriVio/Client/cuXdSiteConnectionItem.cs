/*
 * Models a site connection in the folder tree: URL and account, a stored type code, connect-via
 * alternatives, a failover list, proxy settings and several nested settings blocks, all exposed as
 * configuration properties. The constructor marks the item as an XDSite, creates an empty failover
 * list and default folder sync settings; the other element properties stay unset until assigned.
 * The failover list is replaced as a whole by the update methods, and the server variant also
 * records the change set id. ResolveSiteFromUpdate maps a configuration update event back to the
 * owning site, and SynchronizeChanges brings in a copy after the base item has synchronized its
 * own state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using ZalriVio.Common.Enums;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Interfaces;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.Client.Folders.Interfaces;
using CalnoRix.ZalriVio.Client.Items;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;

namespace CalnoRix.ZalriVio.Client
{
    public class cuXDSiteConnectionItem : cuXDFolderTreeItem, IExtensionConfiguration, IConfigurationAuditElementWithType, IExtensionSyncSettingsConfiguration
    {
        public cuXDSiteConnectionItem()
        {
            // Default values
            _eType = eItemType.XDSite;
            // Only FailOverList and FolderSyncSettings are created here; ConnectVia,
            // XenDesktopAttributes, ProxySettings and the other nested blocks are left null, which
            // is why GetConnectionAlternatives checks ConnectVia before using it.
            FailOverList = new KeyedConfigurationCollection<FailOverItem>();
            FolderSyncSettings = new FolderSyncSettings();
            ActivityValue = "Euc Environment";
        }

        #region Implementation of ICredsPreferenceProvider

        /// <summary>
        /// The preference id is the item's ObjectGuid from the base class, so it follows that value
        /// rather than being stored separately.
        /// </summary>
        public string CredsPreferenceId
        {
            get 
            {
                return ObjectGuid;
            }
        }

        #endregion Implementation of ICredsPreferenceProvider

        #region IExtensionConfiguration Members
        private string _url;
        [ConfigAttribute(Category = "XenDesktopConnection")]
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        private string _accountName;
        [ConfigAttribute(Category = "XenDesktopConnection")]
        public string AccountName
        {
            get { return _accountName; }
            set { _accountName = value; }
        }

        private string _runUserID;
        [ConfigAttribute(IsShouldAudit = false, Category = "XenDesktopConnection")]
        public string RunActionUserID
        {
            get { return _runUserID; }
            set { _runUserID = value; }
        }

        /// <summary>
        /// Set by UpdateFailOverListFromServer and by SynchronizeChanges; excluded from auditing.
        /// </summary>
        private long _lastChangeSet;
        [ConfigAttribute(IsShouldAudit = false)]
        public long LastChangeSet
        {
            get { return _lastChangeSet; }
            set { _lastChangeSet = value; }
        }

        /// <summary>
        /// The type is stored as a ushort; the enum translator is attached so the audit can show
        /// the value as an ExtensionTypes member.
        /// </summary>
        private ushort _xdFolderType;
        [ConfigAttribute(AuditValTranslator = typeof(CalnoRix.Core.Auditing.EnumValTranslator<ExtensionTypes>), AuditName = "Type")]
        public ushort XDFolderType
        {
            get { return _xdFolderType; }
            set { _xdFolderType = value; }
        }

        /// <summary>
        /// XmlIgnore keeps this typed view out of XML serialization, so only the ushort
        /// XDFolderType is written; both properties read and write the same field through casts.
        /// </summary>
        [XmlIgnore]
        public ExtensionTypes eXDFolderTypes
        {
            get { return (ExtensionTypes)XDFolderType; }
            set { XDFolderType = (ushort)value; }
        }

        /// <summary>
        ///     Get the current folder subtype - which is the base enum
        /// </summary>
        public string SubType
        {
            get { return eXDFolderTypes.ToString(); }
        }
        #endregion

        #region Objects Property

        private KeyedConfigurationCollection<HypervisorConnectViaSettings> _connectVia;
        [ConfigElementAttribute(AuditName = "DataCollector", Category = "XenDesktopConnectionVia", IsCollection = true)]
        public KeyedConfigurationCollection<HypervisorConnectViaSettings> ConnectVia
        {
            get { return _connectVia; }
            set { _connectVia = value; }
        }

        private cuHypervisorAttributes _citrixAttributes;
        [ConfigElementAttribute(Category = "XenDesktopAttributes")]
        public cuHypervisorAttributes XenDesktopAttributes
        {
            get { return _citrixAttributes; }
            set { _citrixAttributes = value; }
        }

        private KeyedConfigurationCollection<FailOverItem> _failOverList;
        [ConfigElementAttribute(Category = "XenDesktopConnection", IsCollection = true)]
        public KeyedConfigurationCollection<FailOverItem> FailOverList
        {
            get { return _failOverList; }
            set { _failOverList = value; }
        }

        private string _keyChainId;
        [ConfigAttribute(IsShouldAudit = false, Category = "KeyChainConnectionPreferences")]
        public string KeyChainId
        {
            get { return _keyChainId; }
            set { _keyChainId = value; }
        }

        private bool _isHorizonStandardSafeMode;
        [ConfigAttribute(IsShouldAudit = false)]
        public bool IsHorizonStandard
        {
            get { return _isHorizonStandardSafeMode; }
            set { _isHorizonStandardSafeMode = value; }
        }

        private ProxySettingsConfigElement _proxySettings;
        [ConfigElement(Category = "XenDesktopConnection")]
        public ProxySettingsConfigElement ProxySettings
        {
            get { return _proxySettings; }
            set { _proxySettings = value; }
        }

        private FolderSyncSettings _folderSyncSettings;
        [ConfigElement(AuditName = "Folder Sync Settings")]
        public FolderSyncSettings FolderSyncSettings
        {
            get { return _folderSyncSettings; }
            set { _folderSyncSettings = value; }
        }

        private ObviNexCollectionRulesSettings _obviNexCollectionRulesSettings;
        [ConfigElement]
        public ObviNexCollectionRulesSettings ObviNexCollectionRules
        {
            get { return _obviNexCollectionRulesSettings; }
            set { _obviNexCollectionRulesSettings = value; }
        }

        private CitrixBlackHoleSettings _citrixBlackHoleSettings;
        [ConfigElement]
        public CitrixBlackHoleSettings BlackHoleSettings
        {
            get { return _citrixBlackHoleSettings; }
            set { _citrixBlackHoleSettings = value; }
        }

        private HorizonUagSettings _horizonUagSettings;
        [ConfigElement]
        public HorizonUagSettings HorizonUagSettings
        {
            get { return _horizonUagSettings; }
            set { _horizonUagSettings = value; }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Builds a new list from the collection's values, so adding or removing entries in the
        /// result does not change FailOverList.
        /// </summary>
        public List<FailOverItem> GetFailOverList()
        {
            return FailOverList.Values.ToList();
        }

        public void UpdateFailOverList(List<FailOverItem> list)
        {
            // A null or empty list is ignored, so this method cannot be used to clear the failover
            // list; the existing entries stay.
            if (list == null || list.Count == 0) return;
            UpdateFailOverListInternal(list);
        }

        public void UpdateFailOverListFromServer(List<FailOverItem> list, long changeSetId)
        {
            // Only a null list skips the update. An empty list still records the change set: for
            // an empty list and changeSetId 42, the failover entries stay as they were but
            // LastChangeSet becomes 42.
            if (list != null)
            {
                UpdateFailOverList(list);
                LastChangeSet = changeSetId;
            }
        }

        /// <summary>
        /// Clearing first makes this a full replacement: entries not present in destList are
        /// dropped, and the collection ends with the entries of destList in its order.
        /// </summary>
        private void UpdateFailOverListInternal(List<FailOverItem> destList)
        {
            FailOverList.Clear();
            foreach (FailOverItem destNode in destList)
            {
                FailOverList.Add(destNode);
            }
        }

        /// <summary>
        /// Returns a new list, empty when ConnectVia is null, sorted by
        /// HypervisorConnectViaSettings.CompereByPriority. List.Sort is not stable, so alternatives
        /// with equal priority have no guaranteed order.
        /// </summary>
        public List<HypervisorConnectViaSettings> GetConnectionAlternatives()
        {
            var list = new List<HypervisorConnectViaSettings>();
            if (ConnectVia != null)
            {
                list.AddRange(ConnectVia.Values);
                list.Sort(HypervisorConnectViaSettings.CompereByPriority);
            }
            return list;
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// For a collection update the site is the parent element object; otherwise it is the
        /// element itself when that is a site, or, for a connect-via element, the instance two
        /// levels up through ParentElementInfo.ParentElement. Any other element type yields null.
        /// </summary>
        internal static cuXDSiteConnectionItem ResolveSiteFromUpdate(ConfigurationElementUpdateEventArgs eArgs)
        {
            try
            {
                if (eArgs.IsCollection)
                {
                    return eArgs.ParentElementObject as cuXDSiteConnectionItem;
                }
                else
                {
                    object instance = eArgs.ElementObject;
                    if (instance is cuXDSiteConnectionItem)
                    {
                        return (cuXDSiteConnectionItem)instance;
                    }
                    else if (instance is HypervisorConnectViaSettings)
                    {
                        return eArgs.ParentElementInfo.ParentElement.Instance as cuXDSiteConnectionItem;
                    }
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// The copy must not be null. The base class synchronizes first, then scalars are
        /// overwritten from the copy, while collections and nested elements go through
        /// ChangesetMerger and the returned values replace the current ones.
        /// </summary>
        public void SynchronizeChanges(cuXDSiteConnectionItem copy)
        {
            base.SynchronizeChanges(copy);
            Url = copy.Url;
            AccountName = copy.AccountName;
            RunActionUserID = copy.RunActionUserID;
            // The change set id comes from the copy, independent of any failover update made on
            // this instance.
            LastChangeSet = copy.LastChangeSet;
            XDFolderType = copy.XDFolderType;
            ConnectVia = global::FolderTreeSync.ChangesetMerger.MergeHypervisorConnectSettings(ConnectVia, copy.ConnectVia);
            XenDesktopAttributes = global::FolderTreeSync.ChangesetMerger.MergeHypervisorAttributes(XenDesktopAttributes, copy.XenDesktopAttributes);
            // The explicit cast presents the copy's failover collection as a string-keyed
            // dictionary for SyncFromDictionary. The lambda calls SynchronizeChanges on its first
            // item with the second and does not use the key argument.
            FailOverList = global::FolderTreeSync.ChangesetMerger.SyncFromDictionary<FailOverItem, FailOverItem>(FailOverList, (IDictionary<string, FailOverItem>)copy.FailOverList, (f1, k, f2) => f1.SynchronizeChanges(f2));
            // KeyChainId and IsHorizonStandard are plain values and are taken from the copy, even
            // when null or false there.
            KeyChainId = copy.KeyChainId;
            IsHorizonStandard = copy.IsHorizonStandard;
            ProxySettings = global::FolderTreeSync.ChangesetMerger.MergeProxySettings(ProxySettings, copy.ProxySettings);
            // Merged rather than copied, unlike the scalar fields, so the nested block's own rules
            // apply, including the merge of its exclusion list.
            FolderSyncSettings = global::FolderTreeSync.ChangesetMerger.MergeFolderSyncSettings(FolderSyncSettings, copy.FolderSyncSettings);
            ObviNexCollectionRules = global::FolderTreeSync.ChangesetMerger.MergeObviNexRules(ObviNexCollectionRules, copy.ObviNexCollectionRules);
            BlackHoleSettings = global::FolderTreeSync.ChangesetMerger.MergeBlackHoleSettings(BlackHoleSettings, copy.BlackHoleSettings);
            HorizonUagSettings = global::FolderTreeSync.ChangesetMerger.MergeHorizonUagSettings(HorizonUagSettings, copy.HorizonUagSettings);
        }
    }
}
