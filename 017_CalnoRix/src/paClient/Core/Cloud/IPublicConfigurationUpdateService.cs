using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;

namespace paClient.Core.Cloud
{
    /// <summary>
    /// Applies the folder sync settings of the extensions to the public configuration.
    /// </summary>
    internal interface IPublicConfigurationUpdateService
    {
        Task ApplyAsync(List<FolderTreeExtensionConfig> extensionsConfig);
    }
}
