/*
 * Defines configuration tree items for a hypervisor connection and for a family of folder items
 * whose subclasses differ only in which preset definition they supply. The hypervisor item holds
 * connection settings as config attributes and lists its connect-via routes in priority order. Its
 * SynchronizeChanges copies scalar fields from another instance and hands its two nested
 * structures to ChangesetMerger. Folder items store their type as a ushort code, shown as an enum
 * through a property that XML serialization skips. They build their Path from the parent's path
 * and apply presets through PresetApplier with whichever PresetsDefinition the subclass returns.
 */
using ZalriVio.Common.Enums;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Folders.FolderPresetsDefinitions;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Folders.Gpu;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Folders.FolderPresetsDefinitions.Citrix;
using System.Xml.Serialization;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Tree item describing one hypervisor connection; the ConfigAttribute and
    /// ConfigElementAttribute markers set each member's audit name and category, and IsShouldAudit
    /// = false keeps a member out of auditing.
    /// </summary>
    public class cuHypervisorConnectionItem : cuHyperFolderTreeItem, IExtensionConfiguration, IConfigurationAuditElementWithType
    {
        /// <summary>
        /// Constructor that sets object type and default name.
        /// </summary>
        public cuHypervisorConnectionItem()
        {
            // Fixes the item type and the activity label before any property is set, so every new
            // instance starts as a hypervisor item.
            _eType = eItemType.Hypervisor;
            ActivityValue = "Hypervisor";
        }

        public string CredsPreferenceId
        {
            // The id is derived from Url, so changing Url changes the preference id as well.
            get { return Url; }
        }
     
        private string _url;
        /// <summary>
        /// Address of the hypervisor.
        /// </summary>
        [ConfigAttribute(AuditName = "HypervisorUrl", Category = "HypervisorConnection")]
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        private string _regionDisplayName;
        /// <summary>
        /// Display name of the citrix region
        /// </summary>
        [ConfigAttribute(IsShouldAudit = false, Category = "HypervisorConnection")]
        public string RegionDisplayName
        {
            get { return _regionDisplayName; }
            set { _regionDisplayName = value; }
        }

        private string _accountName;
        /// <summary>
        /// Account name to use for log on to the hypervisor.
        /// </summary>
        [ConfigAttribute(Category = "HypervisorConnection")]
        public string AccountName
        {
            get { return _accountName; }
            set { _accountName = value; }
        }

        private string _runActionUserId;
        /// <summary>
        /// User ID to use upon remote actions
        /// </summary>
        [ConfigAttribute(IsShouldAudit = false, Category = "HypervisorConnection")]
        public string RunActionUserID
        {
            get { return _runActionUserId; }
            set { _runActionUserId = value; }
        }

        private long _lastChangeSet;

        [ConfigAttribute(IsShouldAudit = false)]
        public long LastChangeSet
        {
            get { return _lastChangeSet; }
            set { _lastChangeSet = value; }
        }

        /// <summary>
        /// Stored as a raw ushort code; eHypervisorType reads and writes it as an ExtensionTypes
        /// value, and the audit translator turns the code into that enum's name.
        /// </summary>
        private ushort _hyperVType;
        /// <summary>
        /// Hypervisor type code
        /// </summary>
        [ConfigAttribute(AuditValTranslator = typeof(CalnoRix.Core.Auditing.EnumValTranslator<ExtensionTypes>), AuditName = "HypervisorType")]
        public ushort HyperVType
        {
            get { return _hyperVType; }
            set { _hyperVType = value; }
        }

        private string _hyperVClusterName;
        /// <summary>
        /// Hyper-V cluster name
        /// </summary>
        [ConfigAttribute]
        public string HyperVClusterName
        {
            get { return _hyperVClusterName; }
            set { _hyperVClusterName = value; }
        }

        private bool _isClusterConnection = false;
        /// <summary>
        /// Flags if this is a Hyper-V cluster connection.
        /// </summary>
        [ConfigAttribute(IsShouldAudit = false)]
        public bool IsClusterConnection
        {
            get { return _isClusterConnection; }
            set { _isClusterConnection = value; }
        }

        private string _excludedDatastores;
        /// <summary>
        /// Datastores to exclude.
        /// </summary>
        [ConfigAttribute]
        public string ExcludedDatastores
        {
            get { return _excludedDatastores; }
            set { _excludedDatastores = value; }
        }

        /// <summary>
        /// Virtual disks to exclude.
        /// </summary>
        [ConfigAttribute(AuditName = "ExcludedVdisks")]
        public string ExcludedVDisks{ get; set; }

        /// <summary>
        /// May be null; GetConnectionAlternatives checks for that before reading the values.
        /// </summary>
        private KeyedConfigurationCollection<Records.Hypervisors.HypervisorConnectViaSettings> _connectVia;
        [ConfigElementAttribute(AuditName = "DataCollector", Category = "HypervisorConnectionVia", IsCollection = true)]
        public KeyedConfigurationCollection<Records.Hypervisors.HypervisorConnectViaSettings> ConnectVia
        {
            get { return _connectVia; }
            set { _connectVia = value; }
        }

        private cuHypervisorAttributes _hypervisorAttributes;
        [ConfigElementAttribute(Category = "HypervisorAttributes")]
        public cuHypervisorAttributes HypervisorAttributes
        {
            get { return _hypervisorAttributes; }
            set { _hypervisorAttributes = value; }
        }

        /// <summary>
        /// Builds a new list on each call, so sorting it leaves the ConnectVia collection's own
        /// order unchanged. When ConnectVia is null the caller gets an empty list, not null.
        /// Otherwise all values are copied in and ordered with CompereByPriority.
        /// </summary>
        public List<Records.Hypervisors.HypervisorConnectViaSettings> GetConnectionAlternatives()
        {
            List<Records.Hypervisors.HypervisorConnectViaSettings> list = new List<Records.Hypervisors.HypervisorConnectViaSettings>();
            if (ConnectVia!= null)
            {
                list.AddRange(ConnectVia.Values);
                list.Sort(Records.Hypervisors.HypervisorConnectViaSettings.CompereByPriority);
            }
            
            return list;
        }
        /// <summary>
        /// Excluded from XML so that only the numeric HyperVType is persisted. The casts are
        /// unchecked, so a code with no matching ExtensionTypes member comes back as a plain
        /// number, and SubType then shows the digits instead of a name.
        /// </summary>
        [XmlIgnore]
        public ExtensionTypes eHypervisorType
        {
            get { return (ExtensionTypes)HyperVType; }
            set { HyperVType = (ushort)value; }
        }

        string _keyChainId;

        [ConfigAttribute(Category = "KeyChainConnectionPreferences")]
        /// <summary>
        /// Id of the account that will be used upon connection.
        /// </summary>
        public string KeyChainId
        {
            get { return _keyChainId; }
            set { _keyChainId = value; }
        }

        [ConfigElement]
        public GpuConfigurationSettings GpuSettings { get; set; }
        
        /// <summary>
        /// Name of the enum value behind HyperVType, for example the member name when the code is
        /// defined, or its digits when it is not.
        /// </summary>
        public string SubType
        {
            get { return eHypervisorType.ToString(); }
        }
        /// <summary>
        /// Maps a configuration update event to the hypervisor item it belongs to. For collection
        /// events it takes the parent element object. For single elements it uses the element
        /// itself when that is a hypervisor item, or the grandparent instance when the element is a
        /// connect-via setting. Any other element type, a failed cast, or any exception while
        /// following the parent chain yields null.
        /// </summary>
        internal static cuHypervisorConnectionItem ResolveHypervisorItem(ConfigurationElementUpdateEventArgs e)
        {
            try
            {
                if (e.IsCollection)
                    return e.ParentElementObject as cuHypervisorConnectionItem;
                else
                {
                    object instance = e.ElementObject;
                    if (instance is cuHypervisorConnectionItem)
                        return (cuHypervisorConnectionItem)instance;
                    else if (instance is Records.Hypervisors.HypervisorConnectViaSettings)
                        return e.ParentElementInfo.ParentElement.Instance as cuHypervisorConnectionItem;
                    else
                        return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Applies the base tree item fields first, then copies each scalar setting from copy.
        /// ConnectVia and HypervisorAttributes are merged through ChangesetMerger instead of being
        /// overwritten. GpuSettings is assigned directly from copy.
        /// </summary>
        public void SynchronizeChanges(cuHypervisorConnectionItem copy)
        {
            base.SynchronizeChanges(copy);
            this.Url = copy.Url;
            this.RegionDisplayName = copy.RegionDisplayName;
            this.AccountName = copy.AccountName;
            this.RunActionUserID = copy.RunActionUserID;
            this.LastChangeSet = copy.LastChangeSet;
            this.HyperVType = copy.HyperVType;
            this.HyperVClusterName = copy.HyperVClusterName;
            this.IsClusterConnection = copy.IsClusterConnection;
            this.ExcludedDatastores = copy.ExcludedDatastores;
            this.ExcludedVDisks = copy.ExcludedVDisks;
            // The merge result replaces ConnectVia, so whatever collection ChangesetMerger returns
            // becomes this item's collection.
            ConnectVia = ChangesetMerger.MergeHypervisorConnectSettings(this.ConnectVia, copy.ConnectVia);
            this.HypervisorAttributes = ChangesetMerger.MergeHypervisorAttributes(this.HypervisorAttributes, copy.HypervisorAttributes);
            this.KeyChainId = copy.KeyChainId;
            this.GpuSettings = copy.GpuSettings;
        }
    }



    /// <summary>
    /// Implements Citrix Folder
    /// </summary>
    public class cuXDFolderTreeItem : cuFolderTreeItem
    {
        /// <summary>
        /// Backing code for FolderType; this numeric form is what gets serialized and copied in
        /// SynchronizeChanges.
        /// </summary>
        private ushort _folderTypeCode;
     

        public cuXDFolderTreeItem()
        {
            _eType = eItemType.XDFolder;
            ActivityValue = "Euc Folder";
        }

        [ConfigAttribute(IsShouldAudit = false)]
        public ushort FolderTypeCode
        {
            get { return _folderTypeCode; }
            set { _folderTypeCode = value; }
        }

        /// <summary>
        /// Casts between the enum and FolderTypeCode in both directions with no range check.
        /// </summary>
        [XmlIgnore]
        public XDFolderTypes FolderType
        {
            get { return (XDFolderTypes)FolderTypeCode; }
            set { FolderTypeCode = (ushort)value; }
        }

        /// <summary>
        /// Subclasses override this to choose their preset set. A new definition object is created
        /// on every access.
        /// </summary>
        [XmlIgnore]
        virtual protected PresetsDefinitionBase<XDFolderTypes> PresetsDefinition
        {
            get { return new XDFolderPresetsDefinition(); }
        }

        /// <summary>
        /// Joins the parent's path and this folder's key with a backslash, for example parent path
        /// "A" and key "B" give "A\B". Without a parent the key alone becomes the path.
        /// </summary>
        internal override void ResolvePath(cuTreeItem parent)
        {
            if (parent != null)
                Path = parent.Path + "\\" + GetFolderKey();
            else
                Path = GetFolderKey();
        }

        /// <summary>
        /// Hands the batch, this folder, the subclass's preset definition and the FolderType value
        /// at the time of the call to PresetApplier.
        /// </summary>
        public void DefinePresets(BatchFolderUpdate batchFolderUpdate)
        {
            PresetApplier.ApplyPresets(batchFolderUpdate, this, PresetsDefinition, FolderType);
        }

        /// <summary>
        /// Copies only the base tree item fields and the type code, since folders add no other
        /// state.
        /// </summary>
        public void SynchronizeChanges(cuXDFolderTreeItem copy)
        {
            base.SynchronizeChanges(copy);
            this.FolderTypeCode = copy.FolderTypeCode;
        }
    }

    /// <summary>
    /// Implements Citrix Farm in the Monitoring tree
    /// </summary>
    public class cuXDFarmTreeItem : cuXDFolderTreeItem
    {
        /// <summary>
        /// Empty body. The base folder constructor still runs, so the item type and activity label
        /// come from there.
        /// </summary>
        public cuXDFarmTreeItem()
        {
        }

        [XmlIgnore]
        override protected PresetsDefinitionBase<XDFolderTypes> PresetsDefinition
        {
            get { return new XDFarmPresetsDefinition(); }
        }
    }

    /// <summary>
    /// Implements UAG container in the Monitoring tree
    /// </summary>
    public class cuXDUagContainerTreeItem : cuXDFolderTreeItem
    {
        public cuXDUagContainerTreeItem()
        {
        }

        /// <summary>
        /// Returns the same preset definition class as the farm item.
        /// </summary>
        [XmlIgnore]
        override protected PresetsDefinitionBase<XDFolderTypes> PresetsDefinition
        {
            get { return new XDFarmPresetsDefinition(); }
        }
    }

    /// <summary>
    /// Implements Citrix Delivery Group in the Monitoring tree
    /// </summary>
    public class cuXDDevliveryGroupTreeItem : cuXDFolderTreeItem
    {
        public cuXDDevliveryGroupTreeItem()
        {
        }

        [XmlIgnore]
        override protected PresetsDefinitionBase<XDFolderTypes> PresetsDefinition
        {
            // Uses the delivery group preset definition in place of the base folder one.
            get { return new XDDeliveryGroupPresetsDefinition(); }
        }
    }


    /// <summary>
    /// Implements Citrix Broker in the Monitoring tree
    /// </summary>
    public class cuXDBrokerTreeItem : cuXDFolderTreeItem
    {
        public cuXDBrokerTreeItem()
        {
        }

        [XmlIgnore]
        override protected PresetsDefinitionBase<XDFolderTypes> PresetsDefinition
        {
            // Uses the broker preset definition in place of the base folder one.
            get { return new XDBrokerPresetsDefinition(); }
        }
    }
}
