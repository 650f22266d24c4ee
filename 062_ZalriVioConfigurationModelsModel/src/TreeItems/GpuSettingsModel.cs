/*
 * Holds GPU data collection settings. The three scalar defaults stay settable after construction,
 * while the host list is fixed by the constructor and exposed only through a getter.
 */
using System.Collections.ObjectModel;

namespace ZalriVio.ConfigurationModels.Models.TreeItems
{
    public class GpuSettingsModel
    {
        public GpuSettingsModel(bool enableGpuDataCollection, string defaultGpuSSHCredentials, int defaultGpuSSHPort, ReadOnlyCollection<GpuHostSettingsModel> gpuDataCollectionHosts)
        {
            EnableGpuDataCollection = enableGpuDataCollection;
            DefaultGpuSSHCredentials = defaultGpuSSHCredentials;
            DefaultGpuSSHPort = defaultGpuSSHPort;
            GpuDataCollectionHosts = gpuDataCollectionHosts;
        }

        public bool EnableGpuDataCollection { get; set; }
        public string DefaultGpuSSHCredentials { get; set; }
        public int DefaultGpuSSHPort { get; set; }
        /// <summary>
        /// The property is typed as IReadOnlyCollection although the constructor demands a
        /// ReadOnlyCollection, and no null fallback is applied here.
        /// </summary>
        public System.Collections.Generic.IReadOnlyCollection<GpuHostSettingsModel> GpuDataCollectionHosts { get; }
    }
}
