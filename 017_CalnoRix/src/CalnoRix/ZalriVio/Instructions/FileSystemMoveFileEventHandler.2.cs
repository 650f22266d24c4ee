namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Represents a handler for move file instructions.
    /// </summary>
    public class FileSystemMoveFileEventHandler : FileSystemCopyFolderEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemMoveFileEventHandler"/> class.
        /// </summary>
        public FileSystemMoveFileEventHandler()
        {
        }
    }
}
