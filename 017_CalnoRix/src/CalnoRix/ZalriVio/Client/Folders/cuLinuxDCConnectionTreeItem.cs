/*
 * Defines the Linux data collector folder and connection tree items, the connection being a
 * subclass of the folder. The folder item builds its backslash-separated path from its parent and
 * ensures default presets through a batch update. The connection item adds the user name,
 * connection alternatives and a list of Linux computers, and it exposes its name as the URL and
 * credentials key. Both classes first apply the base synchronization, then copy their own fields
 * from another instance.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using ZalriVio.Common.Enums;

using CalnoRix.ZalriVio.Client.Folders.FolderPresetsDefinitions;
using CalnoRix.ZalriVio.Config.Interfaces;

using CalnoRix.Configuration;

using CalnoRix.ZalriVio.Client.Records.Hypervisors;

using FolderTreeSync;

namespace CalnoRix.ZalriVio.Client.Folders
{
    /// <summary>
    ///     LDC folder Tree item
    /// </summary>
    public class cuLinuxDCFolderTreeItem : cuFolderTreeItem
    {
        public cuLinuxDCFolderTreeItem()
        {
            _eType = eItemType.LinuxDataCollectorFolder;
        }

        #region xml non audit values

        [ConfigAttribute(IsShouldAudit = false)]
        public ushort FolderTypeCode { get; set; }

        [ConfigAttribute(IsShouldAudit = false)]
        public long LastChangeSet { get; set; }

        [XmlIgnore]
        public LinuxDCFolderType FolderType
        {
            get { return (LinuxDCFolderType)FolderTypeCode; }
            set { FolderTypeCode = (ushort)value; }
        }

        #endregion xml non audit values

        /// <summary>
        /// Appends the folder key to the parent's path with a backslash, so a parent path "Root\A"
        /// and key "B" give "Root\A\B"; with no parent the key alone becomes the path.
        /// </summary>
        internal override void ResolvePath(cuTreeItem parentItem)
        {
            if (parentItem != null)
            {
                //this is a child item - build the path recursively
                Path = parentItem.Path + "\\" + GetFolderKey();
            }
            else
            {
                Path = GetFolderKey();
            }

        }

        #region Folder Presets Validations

        /// <summary>
        /// Sets a missing preset name and a missing "Folders" view preset to "LDC Default" and
        /// marks presets as overridden, routing both changes through the batch update. An absent
        /// ViewPresets collection is created directly on this instance so the ContainsKey check can
        /// run.
        /// </summary>
        public virtual void DefinePresets(CalnoRix.ZalriVio.CoreComponents.BatchFolderUpdate batchFolderUpdate)
        {
            if (string.IsNullOrEmpty(PresetName)) batchFolderUpdate.UpdateItem(this, item => { item.PresetName = "LDC Default"; item.OverridePresets = true; });
            if (ViewPresets == null) ViewPresets = new KeyedConfigurationCollection<ViewPresetName>();
            if (!ViewPresets.ContainsKey("Folders")) batchFolderUpdate.UpdateItem(this, item => { item.SetViewPreset("Folders", "LDC Default"); item.OverridePresets = true; });
        }

        #endregion Folder Presets Validations

        #region SynchronizeChanges

        /// <summary>
        /// Only the folder type code and change set are copied here, after the base
        /// synchronization.
        /// </summary>
        public void SynchronizeChanges(cuLinuxDCFolderTreeItem copy)
        {
            base.SynchronizeChanges(copy);

            FolderTypeCode = copy.FolderTypeCode;
            LastChangeSet = copy.LastChangeSet;
        }
        #endregion SynchronizeChanges
    }

    public class cuLinuxDCConnectionTreeItem : cuLinuxDCFolderTreeItem, IExtensionConfiguration
    {
        /// <summary>
        /// New connections get the connection item kind, the LinuxDC extension code,
        /// ExcludeFromMonitor set to 1 and an empty computer list.
        /// </summary>
        public cuLinuxDCConnectionTreeItem()
        {
            _eType = eItemType.LinuxDataCollectorConnection;
            linuxFolderType = (ushort)ExtensionTypes.LinuxDC;
            ExcludeFromMonitor = 1;
            LinuxComputers = new List<LinuxComputerGuid>();
        }
        #region xml non audit values

        [ConfigAttribute(IsShouldAudit = false)]        
        public ushort linuxFolderType { get; set; }

        [XmlIgnore]
        public ExtensionTypes LinuxDCFolderType
        {
            get { return (ExtensionTypes)linuxFolderType; }
            set { linuxFolderType = (ushort)value; }
        }

        #endregion xml non audit values

        #region Audited settings values

        //Connection Credentials
        [ConfigAttribute(Category = "LinuxDataCollectorConnection")]
        public string UserName { get; set; }

        /// <summary>
        /// Exposes UserName under the AccountName name.
        /// </summary>
        public string AccountName
        {
            get { return UserName; }
        }

        [ConfigAttribute(IsShouldAudit = false, Category = "KeyChainConnectionPreferences")]
        public string KeyChainId { get; set; }


        #endregion Audited settings values

        #region Linux Connection Preferences

        /// <summary>
        /// List of connection alternatives to use to connect the agent to the System (Defined by user)
        /// </summary>
        [ConfigElement(Category = "LinuxDataCollectorConnectionVia", IsCollection = true)]
        public KeyedConfigurationCollection<HypervisorConnectViaSettings> ConnectVia { get; set; }

        public List<LinuxComputerGuid> LinuxComputers { get; set; }

        /// <summary>
        /// Returns a new list of the ConnectVia values sorted by CompereByPriority, or an empty
        /// list when ConnectVia is null. Entries of equal priority have no guaranteed order.
        /// </summary>
        public List<HypervisorConnectViaSettings> GetConnectionAlternatives()
        {
            List<HypervisorConnectViaSettings> resultConnectVia = new List<HypervisorConnectViaSettings>();
            if (ConnectVia != null)
            {
                resultConnectVia.AddRange(ConnectVia.Values);
                resultConnectVia.Sort(HypervisorConnectViaSettings.CompereByPriority);
            }
            return resultConnectVia;
        }

        #endregion Linux Connection Preferences

        #region implementation of IExtensionConfiguration 

        /// <summary>
        /// The connection's name serves as its URL and therefore also as CredsPreferenceId, so
        /// renaming the item changes its credentials key.
        /// </summary>
        public string Url
        {
            get { return sName; }
        }

        public string CredsPreferenceId
        {
            get { return Url; }
        }

        /// <summary>
        /// Maps an update event to its connection in the same way as the Azure item. A collection
        /// change gives the parent, the item gives itself, and a ConnectVia entry resolves through
        /// its parent element. Anything else, or any exception, gives null.
        /// </summary>
        internal static cuLinuxDCConnectionTreeItem GetFromUpdateArgs(CalnoRix.Configuration.ConfigurationElementUpdateEventArgs e)
        {
            try
            {
                if (e.IsCollection)
                {
                    return e.ParentElementObject as cuLinuxDCConnectionTreeItem;
                }

                var obj = e.ElementObject;
                if (obj is cuLinuxDCConnectionTreeItem)
                {
                    return (cuLinuxDCConnectionTreeItem)obj;
                }
                if (obj is HypervisorConnectViaSettings)
                {
                    return e.ParentElementInfo.ParentElement.Instance as cuLinuxDCConnectionTreeItem;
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
        /// Runs the folder-level synchronization first, then copies the credentials fields and
        /// replaces ConnectVia with the merged result. LinuxComputers is not assigned here.
        /// </summary>
        public void SynchronizeChanges(cuLinuxDCConnectionTreeItem copy)
        {
            base.SynchronizeChanges(copy);

            UserName = copy.UserName;
            KeyChainId = copy.KeyChainId;
            ConnectVia = ChangesetMerger.MergeHypervisorConnectSettings(ConnectVia, copy.ConnectVia);
        }
        #endregion SynchronizeChanges
    }
}
