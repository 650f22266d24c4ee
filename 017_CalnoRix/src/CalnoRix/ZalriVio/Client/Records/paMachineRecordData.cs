using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// Typed view of a machine record's fields: its counts and rates as numbers, its counters with
    /// their history, and its descriptive fields.
    /// </summary>
    public class paMachineRecordData : RecordData
    {
        public paMachineRecordData(paRecord record) : base(record)
        {
        }

        public int TotalSessions => (int)GetCounterValue("TotalSessions");
        public int UserSessions => (int)GetCounterValue("UserSessions");
        public int ClientMetricsSessionsCount => (int)GetCounterValue("ClientMetricsSessionsCount");
        public int TotalProcesses => (int)GetCounterValue("TotalProcesses");
        public int TotalMonitoredProcesses => (int)GetCounterValue("TotalMonitoredProcesses");
        public int TotalLogicalDisks => (int)GetCounterValue("TotalLogicalDisks");

        public float CPUUsage => GetCounterValue("CPUUsage");
        public float PFPerSec => GetCounterValue("PFPerSec");

        public PerfData GPUUsage => GetPropertyValue<PerfData>("GPUUsage");
        public PerfData GPUFrameBufferUsage => GetPropertyValue<PerfData>("GPUFrameBufferUsage");
        public PerfData MemoryInUse => GetPropertyValue<PerfData>("MemoryInUse");
        public PerfData DiskTransfersPerSec => GetPropertyValue<PerfData>("DiskTransfersPerSec");
        public PerfData NetTotalData => GetPropertyValue<PerfData>("NetTotalData");
        public PerfData AvgDiskReadPerSec => GetPropertyValue<PerfData>("AvgDiskReadPerSec");
        public PerfData AvgDiskWritePerSec => GetPropertyValue<PerfData>("AvgDiskWritePerSec");
        public PerfData FsLogixAverageMountTime => GetPropertyValue<PerfData>("FsLogixAverageMountTime");

        /// <summary>A machine has a GPU when it reports a GPU usage counter.</summary>
        public bool HasGPU
        {
            get
            {
                var gpu = GPUUsage;
                return gpu != null && !gpu.IsDisabled();
            }
        }

        public bool AvdRdpShortpathForManagedNetworks => IsEnabledValue("AvdRdpShortpathForManagedNetworks");
        public bool AvdRdpShortpathForPublicNetworks => IsEnabledValue("AvdRdpShortpathForPublicNetworks");

        public long FsLogixContainerCount => (long)GetCounterValue("FsLogixContainerCount");
        public long FsLogixProfileContainerCount => (long)GetCounterValue("FsLogixProfileContainerCount");
        public long FsLogixOfficeContainerCount => (long)GetCounterValue("FsLogixOfficeContainerCount");
        public long FsLogixTotalContainerSize => (long)GetCounterValue("FsLogixTotalContainerSize");
        public long FsLogixTotalProfileContainerSize => (long)GetCounterValue("FsLogixTotalProfileContainerSize");
        public long FsLogixTotalOfficeContainerSize => (long)GetCounterValue("FsLogixTotalOfficeContainerSize");
        public long FsLogixTotalOverProvisionedSize => (long)GetCounterValue("FsLogixTotalOverProvisionedSize");
        public long FsLogixTotalDiskCompactionEvents => (long)GetCounterValue("FsLogixTotalDiskCompactionEvents");
        public long FsLogixProfileLogSize => (long)GetCounterValue("FsLogixProfileLogSize");
        public long FsLogixOfficeLogSize => (long)GetCounterValue("FsLogixOfficeLogSize");
        public float FsLogixPercentSuccessfulDiskCompactionEvents => GetCounterValue("FsLogixPercentSuccessfulDiskCompactionEvents");
        public float FsLogixPercentageHealthyProfileContainers => GetCounterValue("FsLogixPercentageHealthyProfileContainers");
        public float FsLogixProfileContainersAverageMountTime => GetCounterValue("FsLogixProfileContainersAverageMountTime");
        public float FsLogixPercentageHealthyOfficeContainers => GetCounterValue("FsLogixPercentageHealthyOfficeContainers");
        public float FsLogixOfficeContainersAverageMountTime => GetCounterValue("FsLogixOfficeContainersAverageMountTime");
        public float FsLogixPercentageEnforcedAppMaskingRules => GetCounterValue("FsLogixPercentageEnforcedAppMaskingRules");
        public long FsLogixAppMaskingEnforcedRules => (long)GetCounterValue("FsLogixAppMaskingEnforcedRules");
        public long FsLogixAppMaskingRules => (long)GetCounterValue("FsLogixAppMaskingRules");

        public string ServerPurpose => GetStringProperty("ServerPurpose");
        public string sOSCaption => GetStringProperty("sOSCaption");
    }
}
