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
