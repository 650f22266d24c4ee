/*
 * An abstract record that wraps one folder-tree item (cuTreeItem) together with the paFolderTree
 * it belongs to, and exposes the item's name, path, description, guid and its monitor and
 * auto-connect settings. Parent links to paFolderRecord let lookups walk up the ancestry, so RDP
 * properties, auto-connect and the full path fall back to ancestors when this record has no value
 * of its own. Description and exclude-from-monitor changes are not written directly but queued on
 * a BatchFolderUpdate, and a description change must first pass a permission check.
 */
using ZalriVio.Common.Enums;
using Common.Enums;
using Common.Security;

using CalnoRix.ZalriVio.ADConnections;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.RemoteExecutionV2.Client;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Diagnostics;
using static CalnoRix.ZalriVio.EntityTypes;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.Security;
using sxCommon.Security;
using System;
using System.IO;
using System.Linq;
using System.Security.Permissions;

namespace CalnoRix.ZalriVio.Client.Records
{
    public abstract partial class paRepositoryRecord : paRecord, IInformationSource, ICheckboxSelectableTreeItem
    {
        protected cuTreeItem treeItem;

        protected paFolderTree tree;

        protected paRepositoryRecord(cuTreeItem treeItem, paFolderTree tree, RecordCreationParams p = null)
            : base(p)
        {
            this.tree = tree;
            this.treeItem = treeItem;
            this.EvaluationStatus = new SecurityEvaluationStatus();
            // InitTreeRecord is virtual and runs inside the base constructor, so an override runs
            // before the subclass constructor body. tree and treeItem are assigned first so it can
            // read them, but creationParams is assigned afterwards and RecordCreationParams is
            // still null while it runs.
            this.InitTreeRecord(treeItem);
            this.creationParams = p;
        }

        /// <summary>
        /// Unpacks the parameter object into the main constructor.
        /// </summary>
        protected paRepositoryRecord(IRepositoryRecordCreationParam param)
            : this(param.TreeItem, param.FolderTree, param.CreationParam)         
        {
            
        }

        public paFolderTree Tree
        {
            get { return tree; }
        }

        public cuTreeItem TreeItemConfiguration
        {
            get {return treeItem;}
        }

        private readonly RecordCreationParams creationParams;
        public RecordCreationParams RecordCreationParams
        {
            get { return creationParams; }
        }

        protected eItemType _eType;
        public eItemType RepoType
        {
            get { return this.treeItem.eType; }
        }

        public virtual bool IsStressSettingsContainer { get { return false; } }

        public bool IsContainer
        {
            get
            {
                // True when this record's EntityType is one of the entity types in TreeContainer.
                return TreeContainer.Contains(EntityType);
            }
        }

        protected virtual void InitTreeRecord(cuTreeItem item)
        {
            CheckboxDisplayed = true;
            // Without a guid string on the item, oGuid stays at its default value.
            if (!string.IsNullOrEmpty(item.ObjectGuid))
            {
                try
                {
                    // A malformed guid string makes the Guid constructor throw, and the empty
                    // catch swallows it, so oGuid and the properties are left unchanged.
                    this.oGuid = new Guid(item.ObjectGuid);
                    if (this.Properties != null)
                    {
                        if (this.Properties.ContainsKey("ObjectGuid"))
                        {
                            RecordProperty property;
                            if (this.Properties.TryGetValue("ObjectGuid", out property))
                                property.Value = item.ObjectGuid;

                            // Description is copied only when an ObjectGuid property exists,
                            // because this step sits inside that check.
                            if (this.Properties.TryGetValue("Description", out property))
                                property.Value = item.Description;
                        }
                    }
                }
                // ReSharper disable once EmptyGeneralCatchClause
                catch
                {
                }
            }
        }

        public virtual String sName
        {
            get { return treeItem.sName; }
        }

        public string FolderKey
        {
            get { return treeItem.GetFolderKey(); }
        }

        public string Path
        {
            get { return treeItem.Path; }
        }


        public override string GetRecordName()
        {
            return sName;
        }

        public Guid oGuid
        {
            get { return recordGuid; }
            private set { recordGuid = value; }
        }

        private paFolderRecord _parent = null;
        public paFolderRecord Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public T FindAncestor<T>(Func<T, bool> additionalPredicate = null)
            where T : paFolderRecord
        {
            paFolderRecord parent = this.Parent;
            // The walk stops at the first ancestor that is a T and passes the predicate, and a
            // null predicate accepts any T. For example, if Parent is a plain folder and the
            // grandparent is a T, the grandparent is returned. If no ancestor matches, the result
            // is null.
            while ((parent != null) && !(((parent is T) && ((additionalPredicate == null) || additionalPredicate(parent as T))))) 
            {
                parent = parent.Parent;
            }
            return (parent as T);
        }

        private Object _oNode = null;
        public Object oNode
        {
            get { return _oNode; }
            set { _oNode = value; }
        }

        private IsxCredential _oUserCredentials = null;
        public IsxCredential oUserCredentials
        {
            get { return _oUserCredentials; }
            set { _oUserCredentials = value; }
        }


        public AutoConnectState eAutoConnect
        {
            // The key is the guid's string form, so a record whose guid was never parsed is looked
            // up under the default guid.
            get { return this.LookupAutoConnectState(this.oGuid.ToString()); }
        }

        public AutoConnectState eExcludeFromMonitor
        {
            // The tree item stores this setting as an int, which is cast straight to the enum.
            get { return (AutoConnectState) this.treeItem.ExcludeFromMonitor; }
        }

        public AutoConnectState LookupAutoConnectState(string recordId)
        {
            AutoConnectLookup lookUp = AutoConnectLookup.LookUp;
            // When no lookup instance exists, the record reports Inherit and defers to its
            // parents.
            return (lookUp != null) ? lookUp[recordId] : AutoConnectState.Inherit;
        }

        public string Description
        {
            get { return treeItem.Description; }
        }

        public virtual string GetDispalyName()
        {
            return sName;
        }


        public bool bHasRDPProperties
        {
            // A record counts as having its own RDP properties only when the lookup gives a
            // non-null entry for its item's guid.
            get { return (RDPPropertiesLookup.LookUp[treeItem.ObjectGuid] != null); }
        }

        public RDPProperties GetRDPProperties()
        {
            if (bHasRDPProperties) return RDPPropertiesLookup.LookUp[treeItem.ObjectGuid];
            // Without its own entry, the record asks its parent recursively, and a root record
            // with no entry gets RDPProperties.Default.
            return Parent == null ? RDPProperties.Default : Parent.GetRDPProperties();
        }

        public void SetRDPProperties(RDPProperties value)
        {
            // Storage of the new value is left to the owning tree.
            tree.SetRDPProperties(this, value);
        }

        public bool IsAutoConnect()
        {
            // An explicit True or False decides here. Inherit defers to the parent, and a root
            // record that inherits gives false. For example, a record set to Inherit under a
            // parent set to True is auto-connected.
            if (eAutoConnect != AutoConnectState.Inherit) return eAutoConnect == AutoConnectState.True;
            return Parent == null ? false : Parent.IsAutoConnect();
        }

        public virtual void SetExcludeFromMonitorState(AutoConnectState value, BatchFolderUpdate batchFolderUpdate)
        {
            // An unchanged value returns early so that no update is queued for it.
            if (this.eExcludeFromMonitor == value)
            {
                return;
            }
            // The new value is captured by the delegate and written to the item configuration when
            // the batch applies it.
            batchFolderUpdate.UpdateItem(this.TreeItemConfiguration, delegate(cuTreeItem c)
            {
                c.ExcludeFromMonitor = (int) value;
            });
        }

        public void SetDescription(string sDescription, BatchFolderUpdate batchFolderUpdate)
        {
            if (sDescription == this.TreeItemConfiguration.Description)
            {
                return;
            }

            // The check runs only for a real change and before anything is queued, so a denied
            // change throws UnauthorizedAccessException and leaves the batch untouched.
            VerifyDescriptionUpdate();

            batchFolderUpdate.UpdateItem(this.TreeItemConfiguration, delegate(cuTreeItem c)
            {
                c.Description = sDescription;
            });
        }


        public void VerifyDescriptionUpdate()
        {
            // verify update description        
            string permissionId = this.GetDescriptionPermissionId();
            // An empty permission id, which the base GetDescriptionPermissionId returns, skips the
            // check entirely and allows the update.
            if (!string.IsNullOrEmpty(permissionId))
            {
               bool v = SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(SecurableRecord, permissionId, null, null);
               if (!v)
               {
                   throw new UnauthorizedAccessException("Permission denied to update the description.");
               }
            }
        }
        /// <summary>
        /// Subclasses override this to require a permission for description edits.
        /// </summary>
        protected virtual string GetDescriptionPermissionId()
        {
            return string.Empty;
        }

        public override string Identity
        {
            get { 
                // Without a tree item, the identity is built from the entity name and ID instead
                // of the item name.
                return (this.treeItem == null ? string.Format("{0} - {1}", EntityName, this.ID) : this.sName);
            }
        }

        public override string GetRecordDisplayName()
        {
            return this.sName;
        }

        public override string sFolderPath
        {
            get 
            {
                // The getter always derives the path from the parent, giving an empty string for a
                // root record. The setter only passes the value on to the base implementation.
                return (this.Parent == null ? string.Empty : this.Parent.Path);
            }
            set 
            {
                base.sFolderPath = value;
            }
        }

        public override string ToString()
        {
            return string.Format("Name: {0}", this.sName);
        }

        private RDPState _RDPState;
        public RDPState RDPState
        {
            get { return this._RDPState; }
            set { this._RDPState = value; }
        }

        public virtual void QueueUpdate<TTreeItem>(TTreeItem item, Action<TTreeItem> updateAction) where TTreeItem : cuTreeItem
        {
            // The update is handed to the shared dispatcher instead of being applied here.
            TreeItemUpdateDispatcher.Instance.QueueUpdate(item, updateAction);
        }

        public String RetrieveFullPath()
        {
            String temp = this.sName;
            if (this.Parent != null)
                temp = this.Parent.RetrieveFullPath() + @"\" + temp;
            return temp;
        }

        // Assumed oGuid is valid.
        public override Guid GetInformationSourceId()
        {
            return oGuid;
        }

        private bool _bIsConnected = false;

        /// <summary>
        /// Gets or sets a value indicating whether the record is connected.
        /// </summary>
        public virtual bool IsConnected
        {
            get { return _bIsConnected; }
            set { _bIsConnected = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the record
        /// can be moved in the tree or not.
        /// </summary>
        private bool _bIsMovable = true;
        public bool IsMovable
        {
            get { return this._bIsMovable; }
            set { this._bIsMovable = value; }
        }

        private bool _bCheckboxDisplayed = true;
        public bool CheckboxDisplayed
        {
            get { return this._bCheckboxDisplayed; }
            set { this._bCheckboxDisplayed = value; }
        }

        public override void WriteActionParameters(paAction Action, Instruction oInstruction)
        {
            // Only forwards to the base implementation and adds no parameters of its own.
            base.WriteActionParameters(Action, oInstruction);
        }
    }
}
