/*
 * Applies a list of folder tree extension configurations asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;

namespace FolderTreeSync
{
    internal interface IFolderTreeExtensionApplier
    {
        Task ApplyExtensionConfigs(List<FolderTreeExtensionConfig> configs);
    }
}
