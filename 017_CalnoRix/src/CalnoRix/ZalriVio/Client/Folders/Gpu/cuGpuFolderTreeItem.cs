/*
 * Tree folder node for GPU items. It keys its path on its folder key, carries a type code and a
 * change-set number, and syncs both of these from another folder.
 */
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client.Folders.Gpu
{
    public class cuGpuFolderTreeItem : cuFolderTreeItem
    {
        #region Properties

        [ConfigAttribute(IsShouldAudit = false)]
        public ushort FolderTypeCode { get; set; }

        [ConfigAttribute(IsShouldAudit = false)]
        public long LastChangeSet { get; set; }

        #endregion

        #region C'TOR / D;TOR

        public cuGpuFolderTreeItem() : base()
        {
            this._eType = eItemType.GpuFolder;
        }

        #endregion

        #region Overrides of TreeItem

        /// <summary>
        /// Builds the path by joining the parent's path and this item's folder key with a
        /// backslash: a parent path of "Root" and a key of "Gpu" give "Root\Gpu". With no parent,
        /// the path is just the key.
        /// </summary>
        internal override void ResolvePath(cuTreeItem parentItem)
        {
            if (parentItem != null)
            {
                Path = parentItem.Path + "\\" + GetFolderKey();
            }
            else
            {
                Path = GetFolderKey();
            }
        }

        #endregion

        /// <summary>
        /// The base fields are synced first, and then the two GPU-specific values are copied over.
        /// </summary>
        public void SynchronizeChanges(cuGpuFolderTreeItem copy)
        {
            base.SynchronizeChanges(copy);
            this.FolderTypeCode = copy.FolderTypeCode;
            this.LastChangeSet = copy.LastChangeSet;
        }
        #region Overrides of cuFolderTreeItem

        /// <summary>
        /// Both preset getters return the same fixed name; subclasses can override either one.
        /// </summary>
        protected virtual string GetDefaultPreset()
        {
            return "GPU Default";
        }
        protected virtual string GetDefaultFolderPreset()
        {
            return "GPU Default";
        }

        #endregion
    }
}
