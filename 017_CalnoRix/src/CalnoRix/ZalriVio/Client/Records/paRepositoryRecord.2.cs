/*
 * A repository record wraps a tree item configuration and the folder tree that holds it, and reads
 * its name, path, description and guid from that item. Auto-connect state and RDP properties
 * resolve up the Parent chain: the nearest record with an explicit value wins. Description and
 * exclude-from-monitor changes are queued into a caller-supplied BatchFolderUpdate rather than
 * written directly. The constructor assigns tree and treeItem before calling the virtual
 * InitTreeRecord, so an override can read both.
 */
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.ZalriVio.ADConnections;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema.Blocks;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.WMI;
using CalnoRix.Security;
using System;
using System.ComponentModel;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// Object that describes a record in the SW repository.
    /// This means mainly folder or UF but can also be - StressTest/IssueDetector/DatabaseSettings ...
    /// </summary>
    public partial class paRepositoryRecord : paRecord, ICheckboxSelectableTreeItem
    {
        /// <summary>
        /// CTOR
        /// </summary>
        protected paRepositoryRecord(cuTreeItem treeItem, paFolderTree tree,
            DB.RecordCreationParams p = null)
            : base(p)
        {
            // Records start out movable; callers can turn this off through the IsMovable setter.
            IsMovable = true;

            CheckboxDisplayed = true;
            this.tree = tree;
            this.treeItem = treeItem;

            EvaluationStatus = new SecurityEvaluationStatus();

            InitTreeRecord(treeItem);

            m_RecordCreationParams = p;
        }

        /// <summary>
        /// CTOR
        /// </summary>
        protected paRepositoryRecord(DB.IRepositoryRecordCreationParam param)
            : this(param.TreeItem, param.FolderTree, param.CreationParam)
        {
        }


        /// <summary>
        /// Tree
        /// </summary>
        public paFolderTree Tree => tree;

        /// <summary>
        /// TreeItemConfiguration
        /// </summary>
        public cuTreeItem TreeItemConfiguration => treeItem;

        /// <summary>
        /// RecordCreationParams
        /// </summary>
        public DB.RecordCreationParams RecordCreationParams => m_RecordCreationParams;

        /// <summary>
        /// The repository type is read live from the tree item on every access, not cached.
        /// </summary>
        public eItemType RepoType => treeItem.eType;

        #region ICheckBoxSelectableTreeItem

        public virtual bool IsStressSettingsContainer => false;

        /// <summary>
        /// A record counts as a container only when its EntityType is listed in
        /// EntityTypes.TreeContainer.
        /// </summary>
        public bool IsContainer => EntityTypes.TreeContainer.Contains(EntityType);

        #endregion

        protected virtual void InitTreeRecord(cuTreeItem item)
        {
            CheckboxDisplayed = true;
            // Only a non-empty ObjectGuid is parsed; otherwise oGuid and the properties are left
            // untouched.
            if (!String.IsNullOrEmpty(item.ObjectGuid))
            {
                // The Guid constructor throws on a malformed string, and the empty catch discards
                // it, so a bad ObjectGuid leaves oGuid unchanged and skips the property sync.
                try
                {
                    oGuid = new System.Guid(item.ObjectGuid);

                    //Update internal properties (friendly names and other)
                    if (Properties != null)
                    {

                        // Description is synced only when the record also exposes an ObjectGuid
                        // property.
                        if (Properties.ContainsKey("ObjectGuid"))
                        {
                            RecordProperty prop;
                            if (Properties.TryGetValue("ObjectGuid", out prop))
                                prop.Value = item.ObjectGuid;
                            if (Properties.TryGetValue("Description", out prop))
                                prop.Value = item.Description;
                        }
                    }
                }
                catch
                { }
            }
        }


        /// <summary>
        /// Virtual, and the source for GetRecordName, GetRecordDisplayName, GetDispalyName,
        /// Identity, ToString and RetrieveFullPath.
        /// </summary>
        public virtual string sName { get { return treeItem.sName; } }

        public string FolderKey { get { return treeItem.GetFolderKey(); } }
		public string Path { get { return treeItem.Path; } }
		
		public override string GetRecordName()
        {
            return sName;
        }

        public Guid oGuid { get { return recordGuid; } private set { recordGuid = value; } }

        #region Structure

        public paFolderRecord Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }

        /// <summary>
        /// The search starts at Parent, never at this record, and returns the first ancestor that
        /// is a T and passes the optional predicate, or null at the root.
        /// </summary>
        public T FindAncestor<T>(Func<T, bool> additionalPredicate = null) where T : paFolderRecord
        {
            var checker = new Func<paRecord, bool>(
                record => record is T && (additionalPredicate == null || additionalPredicate(record as T)));

            paFolderRecord parent = Parent;

            while (parent != null && !checker(parent))
            {
                parent = parent.Parent;
            }

            return parent as T;
        }

        #endregion

        #region cuOrgComponent

        public object oNode { get { return m_TreeNode; } set { m_TreeNode = value; } }

        public IsxCredential oUserCredentials { get { return m_UserCredentials; } set { m_UserCredentials = value; } }

        /// <summary>
        /// Looked up by the guid's string form on each access, so changes in the lookup table show
        /// at once.
        /// </summary>
        public AutoConnectState eAutoConnect { get { return LookupAutoConnectState(oGuid.ToString()); } }

        public AutoConnectState eExcludeFromMonitor
        {
            // The tree item stores this state as an int, which is cast straight to the enum.
            get => (AutoConnectState) treeItem.ExcludeFromMonitor;
        }

        public AutoConnectState LookupAutoConnectState(string recordId)
        {
            var autoConnect = AutoConnectLookup.LookUp;
            // With no lookup table loaded, every record reports Inherit.
            return autoConnect == null ? AutoConnectState.Inherit : autoConnect[recordId];
        }

        public string Description { get { return treeItem.Description; } }

        public virtual string GetDispalyName()
        {
            return sName;
        }

        #endregion

        #region iRDPProperties

        /// <summary>
        /// True only when the lookup holds a non-null entry for this record's ObjectGuid.
        /// </summary>
        public bool bHasRDPProperties { get { return RDPPropertiesLookup.LookUp[treeItem.ObjectGuid] != null; } }

        /// <summary>
        /// Resolution walks upward: this record's own entry, else the parent's resolved value, else
        /// RDPProperties.Default at the root. A record under a folder with its own entry therefore
        /// gets that folder's properties.
        /// </summary>
        public RDPProperties GetRDPProperties()
        {
            if (bHasRDPProperties)
                return RDPPropertiesLookup.LookUp[treeItem.ObjectGuid];

            return Parent == null
                ? RDPProperties.Default
                : Parent.GetRDPProperties();
        }

        public void SetRDPProperties(RDPProperties value)
        {
            // Storage is delegated to the folder tree, which receives this record.
            tree.SetRDPProperties(this, value);
        }


        #endregion

        #region iStartup

        /// <summary>
        /// An explicit True or False wins; Inherit defers to the parent. Example: record Inherit,
        /// parent Inherit, grandparent True gives true; an Inherit chain that reaches the root
        /// gives false.
        /// </summary>
        public bool IsAutoConnect()
        {
            if (eAutoConnect != AutoConnectState.Inherit)
                return eAutoConnect == AutoConnectState.True;

            return Parent != null && Parent.IsAutoConnect();
        }

        #endregion

        #region icuTreeItemConfigurationAccess

        public virtual void SetExcludeFromMonitorState(AutoConnectState value, BatchFolderUpdate batchFolderUpdate)
        {
            // An unchanged value queues nothing into the batch.
            if (eExcludeFromMonitor == value)
                return;

            // The enum is stored back as an int, matching the cast in eExcludeFromMonitor.
            batchFolderUpdate.UpdateItem(TreeItemConfiguration, (ti) => ti.ExcludeFromMonitor = (int) value);
        }

        public void SetDescription(string sDescription, BatchFolderUpdate batchFolderUpdate)
        {
            // An unchanged description returns early, before the permission check.
            if (sDescription == TreeItemConfiguration.Description)
                return;

            // The permission check runs before the update is queued.
            VerifyDescriptionUpdate();
            batchFolderUpdate.UpdateItem(TreeItemConfiguration, (ti) => ti.Description = sDescription);
        }

        public void VerifyDescriptionUpdate()
        {
            var descriptionPermissionId = GetDescriptionPermissionId();

            // The base permission id is empty, so no check happens unless a subclass overrides
            // GetDescriptionPermissionId.
            if (!string.IsNullOrEmpty(descriptionPermissionId))
            {
                SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(SecurableRecord, descriptionPermissionId,
                    null, null);
            }
        }

        protected virtual string GetDescriptionPermissionId() { return string.Empty; }
        #endregion

        public override string Identity
        {
            get
            {
                // Without a tree item, Identity falls back to EntityName and ID, e.g. "Folder -
                // 12".
                if (treeItem == null)
                {
                    return string.Format("{0} - {1}", EntityName, ID);
                }
                else
                {
                    return sName;
                }
            }
        }

        public override string GetRecordDisplayName()
        {
            return sName;
        }

        public override string sFolderPath
        {
            get
            {
                // The getter ignores the base value: a root record has an empty folder path, and
                // any other record uses its parent's Path. The setter writes only to the base.
                if (Parent == null)
                {
                    return string.Empty;
                }
                else
                {
                    return Parent.Path;
                }
            }
            set
            {
                base.sFolderPath = value;
            }
        }

        public override string ToString()
        {
            return $"Name: {sName}";
        }

        public virtual void QueueUpdate<TTreeItem>(TTreeItem item, Action<TTreeItem> updateAction)
            where TTreeItem : cuTreeItem
        {
            // Updates are handed to the shared dispatcher instance; subclasses may override this
            // routing.
            TreeItemUpdateDispatcher.Instance.QueueUpdate(item, updateAction);
        }


        public string RetrieveFullPath()
        {
            // The path is built recursively from names. Example: root "Sites", then "Lab", then
            // this record "PC1" gives "Sites\Lab\PC1".
            string path = sName;
            if (Parent != null)
            {
                path = Parent.RetrieveFullPath() + "\\" + path;
            }
            return path;
        }

        public override System.Guid GetInformationSourceId()
        {
            // The information source id is the guid parsed in InitTreeRecord.
            return oGuid;
        }

        /// <summary>
        /// Used for endpoints
        /// </summary>
        public virtual bool IsConnected
        {
            get
            {
                return m_IsConnected;
            }
            set
            {
                m_IsConnected = value;
            }
        }

        public bool IsMovable
        {
            get
            {
                return m_IsMovable;
            }
            set
            {
                m_IsMovable = value;
            }
        }

        public bool CheckboxDisplayed
        {
            get => m_CheckboxDisplayed;
            set => m_CheckboxDisplayed = value;
        }

        /// <summary>
        /// Adds nothing beyond the base implementation.
        /// </summary>
        public override void WriteActionParameters(paAction Action, Instruction oInstruction)
        {
            base.WriteActionParameters(Action, oInstruction);
        }
    }
}
