/*
 * Reuses the folder-copy handler for file copies: FileSystemCopyFileEventHandler adds no members,
 * so all of its behavior comes from FileSystemCopyFolderEventHandler.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client.Records;

using CalnoRix.Security;
using CalnoRix.Configuration;
using ZalriVio.Managers.Core.Management;
using CalnoRix.ZalriVio.FileSystem;

namespace CalnoRix.ZalriVio.Instructions
{
    public class FileSystemCopyFileEventHandler : FileSystemCopyFolderEventHandler
    {
    }
}
