/*
 * Plain property bag holding an OrgName string and a FolderTreeExtensionConfig, with no logic of
 * its own.
 */
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync
{
    internal class Request
    {
        public string OrgName { get; set; }

        public FolderTreeExtensionConfig ExtensionConfig { get; set; }
    }
}
