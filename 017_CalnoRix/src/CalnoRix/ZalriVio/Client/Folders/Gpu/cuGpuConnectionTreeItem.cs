/*
 * Tree node for a single GPU connection: a GPU folder item typed as GpuConnection that adds a Host
 * string.
 */
namespace CalnoRix.ZalriVio.Client.Folders.Gpu
{
    public class cuGpuConnectionTreeItem : cuGpuFolderTreeItem
    {
        #region Properties

        public string Host { get; set; }

        #endregion

        #region C'TOR / D'TOR

        public cuGpuConnectionTreeItem() : base()
        {
            this._eType = eItemType.GpuConnection;
        }

        #endregion

        /// <summary>
        /// Delegates to the folder-level sync, so Host is not copied from the other item.
        /// </summary>
        public void SynchronizeChanges(cuGpuConnectionTreeItem copy)
        {
            base.SynchronizeChanges(copy);
        }
    }
}
