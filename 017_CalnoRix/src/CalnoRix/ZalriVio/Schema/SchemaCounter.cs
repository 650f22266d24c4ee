namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// Names of the schema counters that the counter builders name.
    /// </summary>
    public static class SchemaCounter
    {
        /// <summary>
        /// Host and virtual machine counter names; each value is the counter's own name.
        /// </summary>
        public static class CounterNames
        {
            public const string ActiveMemory = "ActiveMemory";
            public const string CPUUsage = "CPUUsage";
            public const string MemUsage = "MemUsage";
            public const string DynamicMemoryAvgPressure = "DynamicMemoryAvgPressure";
            public const string MemoryMaximum = "MemoryMaximum";
            public const string MemoryMinimum = "MemoryMinimum";
            public const string MemoryDemand = "MemoryDemand";
            public const string StartupMemory = "StartupMemory";
            public const string DroppedRx = "DroppedRx";
            public const string DroppedTx = "DroppedTx";
            public const string CPUReady = "CPUReady";
            public const string CPUExSMPUse = "CPUExSMPUse";
            public const string CPUSystemTime = "CPUSystemTime";
            public const string CPUSwapWait = "CPUSwapWait";
            public const string SwapInRateMem = "SwapInRateMem";
            public const string SwapOutRateMem = "SwapOutRateMem";
            public const string vDiskReadOpsPerSec = "vDiskReadOpsPerSec";
            public const string vDiskWriteOpsPerSec = "vDiskWriteOpsPerSec";
            public const string vDiskReadPerSec = "vDiskReadPerSec";
            public const string vDiskWritePerSec = "vDiskWritePerSec";
            public const string vDiskReadLatency = "vDiskReadLatency";
            public const string vDiskWriteLatency = "vDiskWriteLatency";
            public const string VirtualDiskAverageLatency = "VirtualDiskAverageLatency";
            public const string VirtualMachineMemoryBallooning = "VirtualMachineMemoryBallooning";
            public const string VirtualMachineSnapshotExists = "VirtualMachineSnapshotExists";
            public const string VirtualMachineSnapshotSize = "VirtualMachineSnapshotSize";
            public const string NetSentData = "NetSentData";
            public const string NetReceivedData = "NetReceivedData";
            public const string NetTotalData = "NetTotalData";
            public const string VMDaysSuspended = "VMDaysSuspended";
            public const string TotalWriteRate = "TotalWriteRate";
            public const string TotalReadRate = "TotalReadRate";
            public const string CPUSpeed = "CPUSpeed";
            public const string UptimeInDays = "UptimeInDays";
            public const string CPUShares = "CPUShares";
            public const string MemoryShares = "MemoryShares";
            public const string vCPUsRunnableAny = "vCPUsRunnableAny";
            public const string vCPUsRunnableSum = "vCPUsRunnableSum";
        }
    }
}
