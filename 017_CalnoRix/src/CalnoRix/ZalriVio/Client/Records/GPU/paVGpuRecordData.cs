/*
 * Gives a typed, read-only view over a vGPU record's properties through RecordData helpers. It
 * links the vGPU to its physical GPU by GpuId and GpuIndex, and to its host by name and Guid.
 * SchedulerPolicy returns the PerfData Tag, or an empty string otherwise.
 */
using CalnoRix.ZalriVio.Client.Records.GPU;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Client.Records.GPU
{
    public class paVGpuRecordData : RecordData
    {
        public paVGpuRecordData(paVGpuRecord record) :
             base(record)
        {
        }
        public string VGpuId => GetStringProperty("VGpuId");        
               
        public string GpuId => GetStringProperty("VgpuGpuId");
        public int GpuIndex => this.GetPropertyValue<int>("VgpuGpuIndex");
        public string BusId => GetStringProperty("VgpuBusId");
        public string sName => GetStringProperty("VgpuName");
        public string HostName => GetStringProperty("HostName");
        public string HostGuid => GetStringProperty("HostGuid");

        public string SchedulerPolicy => this.GetPropertyValue<PerfData>("VgpuSchedulerPolicy") is PerfData policy ? policy.Tag : string.Empty;

    }
}
