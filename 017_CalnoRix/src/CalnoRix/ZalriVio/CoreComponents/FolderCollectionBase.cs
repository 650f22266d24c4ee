using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// One collection's pending changes as the batch update walks them; covariant like
    /// IReadFolderCollectionUpdate, and able to stage the removal of every item.
    /// </summary>
    public interface FolderCollectionBase<out TItem> : IReadFolderCollectionUpdate<TItem>
        where TItem : cuTreeItem
    {
        void ClearItems();
    }
}
