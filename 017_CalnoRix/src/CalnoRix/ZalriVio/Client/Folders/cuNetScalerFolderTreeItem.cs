/*
 * A NetScaler folder node in the tree. It stores a raw folder-type code with a typed enum view and
 * a change-set number. It builds its path from the parent's path and its own key. Subclasses can
 * override DefinePresets to add preset updates, and SynchronizeChanges copies its two stored
 * values after the base ones.
 */
using System;
using System.Xml.Serialization;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Client.Folders
{
    public class cuNetScalerFolderTreeItem : cuFolderTreeItem
    {
        public cuNetScalerFolderTreeItem()
        {
            _eType = eItemType.NetScalerFolder;
            ActivityValue = "Netscaler Folder";
        }

        [CalnoRix.Configuration.ConfigAttribute(IsShouldAudit = false)]
        public UInt16 FolderTypeCode { get; set; }

        [CalnoRix.Configuration.ConfigAttribute(IsShouldAudit = false)]
        public Int64 LastChangeSet { get; set; }

        [XmlIgnore]
        public NetScalerFolderType FolderType
        {
            get => (NetScalerFolderType)FolderTypeCode;
            set => FolderTypeCode = (UInt16)value;
        }

        /// <summary>
        /// Joins the parts with a backslash. For example, parent Path "A\B" with key "C" gives
        /// "A\B\C". With no parent, the key alone is the path.
        /// </summary>
        internal override void ResolvePath(cuTreeItem parent)
        {
            if (parent != null)
                Path = parent.Path + "\\" + GetFolderKey();
            else
                Path = GetFolderKey();
        }

        /// <summary>
        /// A hook with an empty body, so folders that don't override it add no preset updates.
        /// </summary>
        public virtual void DefinePresets(BatchFolderUpdate batchFolderUpdate)
        {
            // Used by subclasses
        }

        public void SynchronizeChanges(cuNetScalerFolderTreeItem copy)
        {
            base.SynchronizeChanges(copy);
            FolderTypeCode = copy.FolderTypeCode;
            LastChangeSet = copy.LastChangeSet;
        }
    }
}
