using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Hypervisors.GPU
{
    /// <summary>
    /// The GPU hosts whose data the agent collects for a hypervisor connection.
    /// </summary>
    [Serializable]
    public class GpuAgentSettings
    {
        public bool EnableGpuDataCollection { get; set; }

        public List<GpuHostModel> GpuDataCollectionHosts { get; set; }
    }
}
