/*
 * Asynchronously updates folder tree extensions from a list of extension configurations.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;

namespace A
{
    internal interface IFolderTreeExtensionsUpdater
    {
        Task UpdateExtensionsAsync(List<FolderTreeExtensionConfig> extensions);
    }
}
