/*
 * Takes the copy-folder handler's property bag unchanged, including sourcePath, targetPath and
 * isRead set to false.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public class FileSystemMoveFileEventHandler : FileSystemCopyFolderEventHandler
    {
        public FileSystemMoveFileEventHandler()
        {
        }
    }
}
