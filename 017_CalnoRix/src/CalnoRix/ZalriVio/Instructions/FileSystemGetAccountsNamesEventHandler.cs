/*
 * Adds nothing to FileSystemWorkerEventHandler; all behaviour, including the default property bag,
 * is inherited.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    public class FileSystemGetAccountsNamesEventHandler : FileSystemWorkerEventHandler
    {
        public FileSystemGetAccountsNamesEventHandler()
        {
        }
    }
}
