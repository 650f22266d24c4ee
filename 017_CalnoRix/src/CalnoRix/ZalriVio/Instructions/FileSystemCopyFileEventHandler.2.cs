namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Represents a handler for copy file instructions.
    /// </summary>
    public class FileSystemCopyFileEventHandler : FileSystemCopyFolderEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemCopyFileEventHandler"/> class.
        /// </summary>
        public FileSystemCopyFileEventHandler()
        {
        }
    }
}
