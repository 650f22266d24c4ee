/*
 * Holds the settings of an Azure connection node in the folder tree. The ConfigAttribute and
 * ConfigElement markers tag each property with a category, an audit name or whether it is audited.
 * The constructor presets the item kind, the folder type code and a cloud identity. Callers read
 * priority-sorted connection alternatives and key chain ids, with a fallback to the single legacy
 * id. GetFromUpdateArgs maps a configuration update event back to its owning connection.
 * SynchronizeChanges first applies the base copy, then copies scalar settings and merges the
 * nested ones from another instance.
 */
namespace CalnoRix.ZalriVio.Client.Folders
{
    using System.Linq;

    using global::ZalriVio.Common.Enums;

    using CalnoRix.ZalriVio.Config.Interfaces;

    using Configuration;
    using CalnoRix.Configuration;

    using FolderPresetsDefinitions;
    using FolderPresetsDefinitions.Azure;

    using Folders.Interfaces;

    using FolderTreeSync;

    using Records.Hypervisors;
    
    using CalnoRix.Core.Auditing;

    /// <summary>
    ///     Azure data collector connection Tree item
    /// </summary>
    public class cuAzureConnectionTreeItem : cuAzureFolderTreeItem, IExtensionConfigurationWithMultipleCredentials, IExtensionSyncSettingsConfiguration
    {
        /// <summary>
        /// New items start as cloud-identity Azure connections with empty sync and collecting-rule
        /// settings, and carry the fixed activity label "Cloud Connection".
        /// </summary>
        public cuAzureConnectionTreeItem()
        {
            _eType = eItemType.AzureConnection;
            AzureFolderType = (ushort) ExtensionTypes.AzureConnectionFolder;
            FolderSyncSettings = new FolderSyncSettings();
            CollectingRulesSettings = new AzureCollectingRulesSettings();
            IdentityType = AzureIdentityType.CloudIdentity;
            ActivityValue = "Cloud Connection";
        }
        #region Audited settings values

        [ConfigAttribute(IsShouldAudit = false, Category = "AzureConnection")]
        public string ServiceUrl { get; set; }

        /// <summary>
        /// AccessKey and AzureConnectionType are the only settings in this region declared without
        /// IsShouldAudit = false.
        /// </summary>
        [ConfigAttribute(Category = "AzureConnection")]
        public string AccessKey { get; set; }

        [ConfigAttribute(IsShouldAudit = false, Category = "AzureConnection")]
        public string AccountName { get; set; }

        [ConfigAttribute(IsShouldAudit = false, Category = "AzureConnection")]
        public string RunActionUserID { get; set; }

        [ConfigAttribute(IsShouldAudit = false, Category = "AzureConnection")]
        public string SubscriptionId { get; set; }

        [ConfigAttribute(IsShouldAudit = false, Category = "AzureConnection")]
        public string SubscriptionOriginalName { get; set; }
        [ConfigAttribute(IsShouldAudit = false)]
        public long LastChangeSet { get; set; }

        [ConfigAttribute(IsShouldAudit = false, Category = "AzureConnection")]
        public bool IsAvdCollectionDisabled { get; set; }

        [ConfigAttribute(AuditName="Azure Connection Type", Category = "AzureConnection")]
        public int AzureConnectionType { get; set; }

        #endregion Audited settings values

        #region ConfigAttribute values

        /// <summary>
        /// The folder type is stored as a raw ushort, and eAzureFolderType gives a typed view of
        /// the same value.
        /// </summary>
        [ConfigAttribute(AuditName = "Type", AuditValTranslator = (typeof(EnumValTranslator<ExtensionTypes>)))]
        public ushort AzureFolderType  { get; set; }

        [ConfigAttribute(IsShouldAudit = true, Category = "AzureConnection")]
        public AzureIdentityType IdentityType { get; set; }

        #endregion ConfigAttribute values

        #region ConfigElement values

        [ConfigElement(Category = "AzureConnection")]
        public ProxySettingsConfigElement ProxySettings { get; set; }

        [ConfigElement(AuditName = "Folder Sync Settings")]
        public FolderSyncSettings FolderSyncSettings { get; set; } = new FolderSyncSettings();

        #endregion ConfigElement values

        [ConfigElement(AuditName = "Collecting Rules Settings")]
        public AzureCollectingRulesSettings CollectingRulesSettings { get; set; } = new AzureCollectingRulesSettings();

        #region xml non audit values

        /// <summary>
        /// Marked XmlIgnore so that only the ushort is written to XML; the cast does no range
        /// check, so an undefined code comes back as an unnamed enum value.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ExtensionTypes eAzureFolderType
        {
            get { return (ExtensionTypes)AzureFolderType; }
            set { AzureFolderType = (ushort)value; }
        }
        #endregion xml non audit values

        /// <summary>
        /// Each read builds a new definition object, so callers should not expect the same instance
        /// twice.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        protected override PresetsDefinitionBase<AzureFolderType> PresetsDefinition => new AzureConnectionPresetsDefinition();

        #region Azure Connection Preferences

        /// <summary>
        /// List of connection alternatives to use to connect the agent to the System (Defined by user)
        /// </summary>
        [ConfigElement(AuditName = "DataCollector", Category = "AzureConnectionVia", IsCollection = true)]
        public KeyedConfigurationCollection<HypervisorConnectViaSettings> ConnectVia { get; set; }

        /// <summary>
        /// Copies the ConnectVia values into a new list and sorts it with CompereByPriority, so
        /// callers can reorder or trim the result without touching the stored collection; with no
        /// ConnectVia it returns an empty list, never null. List.Sort is not stable, so entries of
        /// equal priority may come back in any order.
        /// </summary>
        public System.Collections.Generic.List<HypervisorConnectViaSettings> GetConnectionAlternatives()
        {
            System.Collections.Generic.List<HypervisorConnectViaSettings> resultConnectVia = new System.Collections.Generic.List<HypervisorConnectViaSettings>();
            if (ConnectVia != null)
            {
                resultConnectVia.AddRange(ConnectVia.Values);
                resultConnectVia.Sort(HypervisorConnectViaSettings.CompereByPriority);
            }
            return resultConnectVia;
        }

        #endregion Azure Connection Preferences

        #region Connection via agent preferences

        /// <summary>
        /// List of alternatives for Connection Key (see below KeyChainId) to use to connect the
        /// agent to the System instead of default
        /// </summary>
        [ConfigAttribute(IsShouldAudit = false, Category = "KeyChainConnectionPreferences")]
        [System.Obsolete("Use KeyChainIds instead")]
        public string KeyChainId { get; set; }

        [ConfigElement(IsShouldAudit = false, Category = "KeyChainConnectionPreferencesCollection", IsCollection = true)]
        public KeyedConfigurationCollection<AzureKeyChainIdItem> KeyChainIds { get; set; }

        /// <summary>
        /// Resolves the effective key chain ids by precedence: the keys of a non-empty KeyChainIds
        /// collection first, then the legacy single KeyChainId, then an empty array. For example,
        /// an empty collection with KeyChainId "k1" yields ["k1"]. The result is never null.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public System.Collections.Generic.IReadOnlyCollection<string> KeyChainIdCollection
        {
            get
            {
                if (KeyChainIds != null)
                {
                    if (KeyChainIds.Any())
                    {
                        return KeyChainIds.Keys.ToArray();
                    }
                }

                if (KeyChainId != null)
                {
                    return new[] { KeyChainId };
                }
                return new string[] { };
            }
        }

        /// <summary>
        /// Removes by key, which for AzureKeyChainIdItem is its KeyChainId. The legacy KeyChainId
        /// is left unchanged, so once the collection empties KeyChainIdCollection falls back to it.
        /// </summary>
        public void RemoveKeyChainId(string keyChainId)
        {
            KeyChainIds.Remove(keyChainId);
        }
        #endregion Connection via agent preferences

        #region implementation of IExtensionConfiguration 

        public string Url
        {
            get { return ServiceUrl; }
        }

        /// <summary>
        /// Credential preferences are keyed by the item's ObjectGuid, so renaming the connection
        /// keeps the same key.
        /// </summary>
        public string CredsPreferenceId
        {
            get { return ObjectGuid; }
        }

        /// <summary>
        /// Finds the connection an update event belongs to. A collection change yields the parent
        /// element object, a change to the item itself yields the item, and a ConnectVia entry
        /// resolves through its parent element's instance. Any other object gives null, and so does
        /// any exception along the way, such as a missing ParentElementInfo.
        /// </summary>
        internal static cuAzureConnectionTreeItem GetFromUpdateArgs(CalnoRix.Configuration.ConfigurationElementUpdateEventArgs e)
        {
            try
            {
                if (e.IsCollection)
                {
                    return e.ParentElementObject as cuAzureConnectionTreeItem;
                }

                var obj = e.ElementObject;
                if (obj is cuAzureConnectionTreeItem)
                {
                    return (cuAzureConnectionTreeItem)obj;
                }
                if (obj is HypervisorConnectViaSettings)
                {
                    return e.ParentElementInfo.ParentElement.Instance as cuAzureConnectionTreeItem;
                }
                return null;
            }
            catch (System.Exception)
            {
                return null;
            }
        }
        #endregion implementation of IExtensionConfiguration

        #region SynchronizeChanges

        /// <summary>
        /// The base part is synchronized first, then scalar settings are overwritten from the copy.
        /// Nested settings and collections are replaced by what the ChangesetMerger calls return
        /// for the current and copied values.
        /// </summary>
        public void SynchronizeChanges(cuAzureConnectionTreeItem copy)
        {
            base.SynchronizeChanges(copy);
            ServiceUrl = copy.ServiceUrl;
            AccessKey = copy.AccessKey;
            AccountName = copy.AccountName;
            RunActionUserID = copy.RunActionUserID;
            SubscriptionId = copy.SubscriptionId;
            LastChangeSet = copy.LastChangeSet;
            ProxySettings = ChangesetMerger.MergeProxySettings(ProxySettings, copy.ProxySettings);
            FolderSyncSettings = ChangesetMerger.MergeFolderSyncSettings(FolderSyncSettings, copy.FolderSyncSettings);
            CollectingRulesSettings = ChangesetMerger.MergeAzureCollectingRules(CollectingRulesSettings, copy.CollectingRulesSettings);
            ConnectVia = ChangesetMerger.MergeHypervisorConnectSettings(ConnectVia, copy.ConnectVia);
            KeyChainId = copy.KeyChainId;
            KeyChainIds = ChangesetMerger.MergeKeyChainItems(KeyChainIds, copy.KeyChainIds);
            IdentityType = copy.IdentityType;
        }
        #endregion
    }

    /// <summary>
    /// A key chain entry whose collection key is the KeyChainId itself, so two entries with the
    /// same id share one key.
    /// </summary>
    public class AzureKeyChainIdItem : CalnoRix.Configuration.IKeyedItem
    {
        [CalnoRix.Configuration.ConfigAttribute(IsShouldAudit = false)]
        public string KeyChainId { get; set; }

        public string GetKey()
        {
            return KeyChainId;
        }
    }
}
