namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Represents a handler for get accounts names filesystem instructions.
    /// </summary>
    public class FileSystemGetAccountsNamesEventHandler : FileSystemWorkerEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemGetAccountsNamesEventHandler"/> class.
        /// </summary>
        public FileSystemGetAccountsNamesEventHandler()
        {
        }
    }
}
