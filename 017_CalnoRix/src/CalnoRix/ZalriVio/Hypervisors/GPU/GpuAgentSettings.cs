using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Hypervisors.GPU
{
    /// <summary>The GPU data collection settings a hypervisor connection sends to its agent.</summary>
    [DataContract]
    public class GpuAgentSettings
    {
        [DataMember]
        public bool EnableGpuDataCollection { get; set; }

        [DataMember]
        public List<GpuHostModel> GpuDataCollectionHosts { get; set; }
    }
}
