/*
 * Marks an item with a settable flag saying whether it can be moved.
 */
namespace FolderTreeSync
{
    internal interface IMovableItem
    {
        bool IsMovable { get; set; }
    }
}
