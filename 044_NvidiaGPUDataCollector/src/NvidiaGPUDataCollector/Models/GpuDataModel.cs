/*
 * Holds one physical GPU's readings as a flat IDataSourceMember record. Readings are nullable, so
 * a value that was never set stays distinct from zero. It also carries the scheduler and
 * temperature-limit fields that SchedulerPolicyDataModel and TemperatureDataModel hold on their
 * own.
 */
namespace NvidiaGPUDataCollector.Models
{
    public class GpuDataModel : IDataSourceMember
    {
        /// <summary>
        /// Not nullable, so an index that was never set reads as 0.
        /// </summary>
        public int index { get; set; }

        public string name { get; set; }

        public string uuid { get; set; }

        public string driver_version { get; set; }

        public double? temperature_gpu { get; set; }

        public double? utilization_gpu { get; set; }

        public double? utilization_memory { get; set; }

        /// <summary>
        /// Unsigned, so these memory amounts cannot hold a negative value.
        /// </summary>
        public ulong? memory_total { get; set; }

        public ulong? memory_free { get; set; }

        public ulong? memory_used { get; set; }

        public double? power_draw { get; set; }

        public double? power_limit { get; set; }

        public int? clocks_gr { get; set; }

        public int? clocks_sm { get; set; }

        public int? clocks_mem { get; set; }

        public int? clocks_video { get; set; }

        public string pstate { get; set; }

        public string bus_id { get; set; }

        /// <summary>
        /// Kept as text; nothing in this type parses it into a date.
        /// </summary>
        public string timestamp { get; set; }

        /// <summary>
        /// Active vGPU count on this physical GPU
        /// </summary>
        public int active_vgpus { get; set; }

        /// <summary>
        /// Scheduler policy of this physical GPU ("PER_GPU" / "BEST_EFFORT")
        /// </summary>
        public string scheduler_policy { get; set; }

        /// <summary>
        /// Temperature limits in Celsius
        /// </summary>
        public double? gpu_max_operating_temperature_celsius { get; set; }

        public double? gpu_slowdown_temperature_celsius { get; set; }

        public double? gpu_shutdown_temperature_celsius { get; set; }

        public double? gpu_target_temperature_celsius { get; set; }
    }
}
