/*
 * Names the kinds of nvidia-smi queries and holds the shell command for each: a per-GPU CSV field
 * query, vGPU details, the vGPU scheduler state, and temperature details.
 */
namespace NvidiaGPUDataCollector.Queries
{
    public enum NvidiaSmiQueryType
    {
        QueryGpu,
        QueryVGpu,
        SchedulerPolicy,
        Temperature
    }

    public static class NvidiaSmiQueries
    {
        /// <summary>
        /// With --format=csv the output starts with a header row, then one row per GPU whose
        /// columns follow this field order.
        /// </summary>
        public const string NvidiaSmiQueryGpu = "nvidia-smi --query-gpu=index,name,uuid,driver_version,temperature.gpu,utilization.gpu,utilization.memory,memory.total,memory.free,memory.used,power.draw,power.limit,clocks.gr,clocks.sm,clocks.mem,clocks.video,pstate,pci.bus_id,timestamp --format=csv";
        public const string NvidiaSmiQueryVGpu = "nvidia-smi vgpu -q";
        public const string NvidiaSmiQuerySchedulerPolicy = "nvidia-smi vgpu -ss";
        public const string NvidiaSmiQueryTemperature = "nvidia-smi -q -d TEMPERATURE";
    }
}
