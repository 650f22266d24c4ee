/*
 * Declares an asynchronous step that applies a list of folder tree extension configurations.
 */
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace A
{
    internal interface IFolderTreeExtensionsApplier
    {
        Task ApplyAsync(List<FolderTreeExtensionConfig> configs);
    }
}
