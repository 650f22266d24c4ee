/*
 * Defines the concrete items of a configuration tree: folders that keep a preset name per view,
 * computers with connection, framework and deployment data, RDP connections, Azure resource groups
 * and hypervisor folders. Each constructor sets the item's type through _eType before anything
 * else runs. For folders, the "Computers" view is held in PresetName and also as an entry in
 * ViewPresets, and any view without a name reads back as "Default". SynchronizeChanges copies
 * state from another instance one level at a time: the hypervisor folder calls the folder version,
 * which calls the cuTreeItem one first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.Configuration;
using System.Xml.Serialization;
using System.IO;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Util;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Folders.FolderPresetsDefinitions;
using CalnoRix.Common;
using System.CodeDom;
using CalnoRix.ZalriVio.Config;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Tree folder whose presets are tracked per view, with the "Computers" view kept in
    /// PresetName.
    /// </summary>
    public class cuFolderTreeItem : cuTreeItem, IDescriptionConfigurationItem
    {
        public cuFolderTreeItem()
        {
            _eType = eItemType.Folder;
            // Created here so that GetViewPreset and GetRawViewPresets can read the collection on
            // a new instance without a null check.
            ViewPresets = new KeyedConfigurationCollection<ViewPresetName>();
        }

        public string GetDescriptionItem()
        {
            return sName;
        }

        [ConfigElement(IsShouldAudit = false, Category = "CounterStressSettings")]
        public RecordStressDescriptor CustomStressSettings { get; set; }


        [ConfigAttribute(IsShouldAudit = false, Category = "PresetOfFolder")]
        public string PresetName { get; set; }

        [ConfigElement(IsShouldAudit = false, Category = "PresetOfFolder", IsCollection = true)]
        public KeyedConfigurationCollection<ViewPresetName> ViewPresets { get; set; }

        [ConfigAttribute(AuditName = "InheritDefaultPresets", AuditValTranslator = typeof(TranslateOverridePreset), Category = "PresetOfFolder")]
        public bool OverridePresets { get; set; }

        /// <summary>
        /// The "Computers" view is answered from PresetName only; other views are looked up by name
        /// in ViewPresets.
        /// </summary>
        public string GetViewPreset(string viewName)
        {
            if (viewName == "Computers")
            {
                return EmptyOrDefaultPreset(PresetName);
            }

            ViewPresetName viewPreset;
            // When no entry matches, viewPreset stays null, the ?. below yields null, and the
            // result is "Default".
            ViewPresets.TryGetValue(viewName, out viewPreset);


            return EmptyOrDefaultPreset(viewPreset?.PresetName);
        }

        /// <summary>
        /// Returns the stored names without substituting defaults. A non-empty PresetName
        /// overwrites any "Computers" entry taken from ViewPresets.
        /// </summary>
        public Dictionary<string, string> GetRawViewPresets()
        {
            Dictionary<string, string> rawPresets = ViewPresets
                        .ToDictionary(x => x.Key, x => x.Value.PresetName);

            if (!string.IsNullOrEmpty(PresetName))
            {
                rawPresets["Computers"] = PresetName;
            }

            return rawPresets;
        }

        /// <summary>
        /// Same keys as GetRawViewPresets, with empty values mapped to "Default". For example,
        /// ViewPresets {Folders: "", vDisks: "X"} with a null PresetName gives {Folders: "Default",
        /// vDisks: "X"}.
        /// </summary>
        public Dictionary<string, string> GetViewPresets()
        {
            Dictionary<string, string> presets = GetRawViewPresets();

            return presets
                        .ToDictionary(x => x.Key, x => EmptyOrDefaultPreset(x.Value));
        }

        private static string EmptyOrDefaultPreset(string preset)
        {
            if (string.IsNullOrEmpty(preset))
                return "Default";

            return preset;
        }

        /// <summary>
        /// A "Computers" name is written both to PresetName and to ViewPresets, keeping the two
        /// stores in step. The indexer replaces any existing entry for the view.
        /// </summary>
        public void SetViewPreset(string viewName, string presetName)
        {
            if (viewName == "Computers")
            {
                PresetName = presetName;
            }

            ViewPresets[viewName] = new ViewPresetName {ViewName = viewName, PresetName = presetName };
        }
        public ConfigurationItemIconType GetIconType()
        {
            return ConfigurationItemIconType.Folder;
        }

        /// <summary>
        /// Returns true only when the name and ObjectGuid are both non-empty and the GUID equals
        /// Guid.Empty, compared case-insensitively. Any other GUID, or a missing name or GUID,
        /// returns false.
        /// </summary>
        protected override bool OnAcceptEmptyAttributes()
        {
            if (string.IsNullOrEmpty(sName) || string.IsNullOrEmpty(ObjectGuid))
            {
                return false;
            }
            else if(string.Compare(ObjectGuid,Guid.Empty.ToString(),true) == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        protected void SynchronizeChanges(cuFolderTreeItem copy)
        {
            // Base fields are copied before the folder-specific ones.
            base.SynchronizeChanges(copy);
            // A null source clears the settings. Otherwise the existing descriptor is kept, or a
            // new one is created, so the next line has a target to copy into.
            CustomStressSettings = copy.CustomStressSettings == null ? null : CustomStressSettings ?? new RecordStressDescriptor();
            CustomStressSettings?.SynchronizeChanges(copy.CustomStressSettings );
            PresetName = copy.PresetName;
            // The merged collection replaces ViewPresets rather than being overwritten outright by
            // the copy's entries.
            ViewPresets = ChangesetMerger.MergeViewPresets(ViewPresets, copy.ViewPresets);
            OverridePresets = copy.OverridePresets;
        }
    }

    /// <summary>
    /// Applies uniqueness across the whole tree to the members tagged "SingleMachine", here sFQDN,
    /// so the same computer can't exist in two places.
    /// </summary>
    [UniqueRestriction("SingleMachine", RestrictionScope.All, RestoreDeleted = true, ErrorDescription = "The computer already exists on a different location")]
    public class cuComputerTreeItem : cuTreeItem, IDescriptionConfigurationItem
    {
        public cuComputerTreeItem()
        {
             _eType = eItemType.Computer;
        }

        [RestrictionMember("SingleMachine"),ConfigAttribute(NotNull = true)]
        public string  sFQDN
        {
            get;
            set;
        }

        [ConfigAttribute]
        public bool  bInstallMode
        {
            get;
            set;
        }

        [ConfigAttribute]
        public int iPort
        {
            get;
            set;
        }

        [ConfigAttribute]
        public string NetBios
        {
            get;
            set;
        }

        [ConfigAttribute]
        public string DomainDnsName
        {
            get;
            set;
        }

        [ConfigElement]
        public cuComputerAttributes ComputerAttributes
        {
            get;
            set;
        }

        [ConfigAttribute]
        public ushort DeploymentStatus
        {
            get;
            set;
        }

        [ConfigAttribute]
        public int FrameworkTypeCode
        {
            get;
            set;
        }

        [ConfigAttribute]
        public short FrameworkVersionSP
        {
            get;
            set;
        }

        [ConfigAttribute]
        public int FrameworkReleaseNumber
        {
            get;
            set;
        }

        [ConfigAttribute]
        public string UserName
        {
            get;
            set;
        }

        [ConfigAttribute]
        public string KeyChainItemKey
        {
            get;
            set;
        }

        [ConfigAttribute]
        public int ComputerTypeCode
        {
            get;
            set;
        }

        [ConfigAttribute]
        public string ExtensionGuid
        {
            get;
            set;
        }

        [ConfigAttribute]
        public string LDCPath
        {
            get;
            set;
        }
        
        [ConfigAttribute]
        public int Id
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the UTC tick count from when the machine was marked ready; null means not ready.
        /// </summary>
        [ConfigAttribute]
        public long? OutboundReadySqn
        {
            get;
            set;
        }

        [ConfigAttribute]
        public DateTime? LastOutboundConnectionDate
        {
            get;
            set;
        }

        [ConfigAttribute(IsShouldAudit = false)]
        public DateTime? MissedInEucSinceDateTimeUtc
        {
            get;
            set;
        }

        [ConfigAttribute(IsShouldAudit = false)]
        public string AddedViaSyncByExtensionId { get; set; }

        /// <summary>
        /// Derived purely from whether a sequence value is present.
        /// </summary>
        public bool OutboundReady
        {
            get { return OutboundReadySqn.HasValue; }
        }

        /// <summary>
        /// Setting true stamps the current UTC ticks, replacing any earlier stamp. Setting false
        /// clears the value.
        /// </summary>
        public void SetOutboundReady( bool value )
        {
            OutboundReadySqn = value ? DateTime.UtcNow.Ticks : default(long?);
        }

        /// <summary>
        /// Computers are keyed in the tree by FQDN, not by name.
        /// </summary>
        public override string GetFolderKey()
        {
            return sFQDN;
        }

        public override string ToString()
        {
            return string.Format("{0} item ({1})", eType, GetFolderKey());
        }

        public string GetDescriptionItem()
        {
            return sName;
        }

        public ConfigurationItemIconType GetIconType()
        {
            return ConfigurationItemIconType.Computer;
        }

        /// <summary>
        /// NetBios falls back to the item name only when it is null. An empty string is kept as it
        /// is.
        /// </summary>
        protected override void OnAfterInstanceCreated()
        {
            base.OnAfterInstanceCreated();
            if (NetBios == null)
            {
                NetBios = sName;
            }
        }

        /// <summary>
        /// Typed enum view over the numeric DeploymentStatus field that holds the stored value.
        /// </summary>
        public MachineDeploymentStatus eDeploymentStatus
		{
			get { return (MachineDeploymentStatus)DeploymentStatus; }
			set { DeploymentStatus = (ushort)value; }
		}

		/// <summary>
		/// Typed enum view over ComputerTypeCode, which holds the stored value.
		/// </summary>
		public ComputerType ComputerType
		{
			get { return (ComputerType)ComputerTypeCode; }
			set { ComputerTypeCode = (ushort)value; }
		}

        

        /// <summary>
        /// Creates a deep copy of this computer item
        /// </summary>
        /// <returns>The cloned computer item</returns>
        public cuComputerTreeItem Clone()
        {
            // Assumes the cloned element has a ComputerAttributes object whenever the source has
            // one, since the next step writes to it directly.
            var clone = ConfigManager.CloneElement<cuComputerTreeItem>(this);

            if (ComputerAttributes != null)
            {
                // The computer attributes foreign key is cloned explicitly
                clone.ComputerAttributes.CompuersFK = ComputerAttributes.CompuersFK;
            }

            return clone;
        }
    }
    /// <summary>
    /// Tree item for an RDP connection. It adds only its type, description text and icon to
    /// cuTreeItem.
    /// </summary>
    public class cuRDPConnectionTreeItem : cuTreeItem, IDescriptionConfigurationItem
    {
        public cuRDPConnectionTreeItem()
        {
             _eType = eItemType.RDP;
        }
        

        public string GetDescriptionItem()
        {
            return sName;
        }

        public ConfigurationItemIconType GetIconType()
        {
            return ConfigurationItemIconType.RDP;
        }
    }

    /// <summary>
    /// Azure resource group folder that starts out with a fixed set of presets instead of empty
    /// ones.
    /// </summary>
    public class cuAzureResourceGroupTreeItem : cuAzureFolderTreeItem, IDescriptionConfigurationItem
    {
        public cuAzureResourceGroupTreeItem()
        {
            _eType = eItemType.AzureResourceGroup;

            // Runs after the type is set, so the defaults apply to every new instance.
            SetDefaultPresets();
        }

        /// <summary>
        /// Path is the parent's path, a backslash and this item's folder key, or the key alone when
        /// there is no parent. For example, parent "Root\Sub" and key "rg1" give "Root\Sub\rg1".
        /// </summary>
        internal override void ResolvePath(cuTreeItem ctiParentFolder)
        {
            if (ctiParentFolder != null)
                Path = ctiParentFolder.Path + "\\" + GetFolderKey();
            else
                Path = GetFolderKey();
        }

        /// <summary>
        /// Starts from a fresh collection, discarding any earlier entries, then fills the folder,
        /// computer and disk views with Azure-specific names and sets OverridePresets.
        /// </summary>
        private void SetDefaultPresets()
        {
            ViewPresets = new KeyedConfigurationCollection<ViewPresetName>();
            PresetName = "Azure Resource Group";
            SetViewPreset("Folders", "Azure Resource Group");
            SetViewPreset("Computers", "Azure Machines");
            SetViewPreset("vDisks", "Azure Disks");
            OverridePresets = true;
        }

        /// <summary>
        /// Kept out of XML serialization. Each read returns a new empty Azure presets definition.
        /// </summary>
        [XmlIgnore]
        protected override PresetsDefinitionBase<AzureFolderType> PresetsDefinition
        {
         
            get
            {
                return new AzureEmptyPresetsDefinition();
            }
        }
    }

    /// <summary>
    /// Folder that mirrors an object from a hypervisor. The type code, object key and hypervisor id
    /// are stored without auditing.
    /// </summary>
    public class cuHyperFolderTreeItem : cuFolderTreeItem
    {
        public cuHyperFolderTreeItem()
        {
            _eType = eItemType.HFolder;
            this.ActivityValue = "Hypervisor Folder";
        }

        [ConfigAttribute(IsShouldAudit = false)]
        public ushort FolderTypeCode { get; set; }
    		      
        [ConfigAttribute(IsShouldAudit = false)]
        public string HyperObjectKey { get; set; } 
        
        [ConfigAttribute(IsShouldAudit = false)]
        public string HypervisorId { get; set; }

        /// <summary>
        /// Enum view over FolderTypeCode. The [XmlIgnore] keeps it out of XML serialization, so
        /// only the numeric code is written.
        /// </summary>
        [XmlIgnore]
        public HFolderType FolderType
        {
            get { return (HFolderType)FolderTypeCode; }
            set { FolderTypeCode = (ushort)value; }
        }

        /// <summary>
        /// Builds the path the same way as the resource group item: the parent's path plus "\" plus
        /// this item's key, or the key alone at the root.
        /// </summary>
        internal override void ResolvePath(cuTreeItem ctiParentFolder)
        {
            if (ctiParentFolder != null)
                Path = ctiParentFolder.Path + "\\" + GetFolderKey();
            else
                Path = GetFolderKey();
        }

        public void SynchronizeChanges(cuHyperFolderTreeItem copy)
        {
            // The cast makes the call bind to the cuFolderTreeItem overload, so folder and base
            // state are copied before the hypervisor fields.
            base.SynchronizeChanges( (cuFolderTreeItem)copy );

            FolderTypeCode = copy.FolderTypeCode;
            HyperObjectKey = copy.HyperObjectKey;
            HypervisorId = copy.HypervisorId;
        }
    }
}
