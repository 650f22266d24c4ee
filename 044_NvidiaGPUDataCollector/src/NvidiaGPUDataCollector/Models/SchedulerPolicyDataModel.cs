namespace NvidiaGPUDataCollector.Models
{
    /// <summary>
    /// Per-GPU scheduling record, keyed by bus ID like the other physical GPU models.
    /// </summary>
    public class SchedulerPolicyDataModel : IDataSourceMember
    {
        /// <summary>
        /// Physical GPU bus ID ("GPU 00000000:C3:00.2")
        /// </summary>
        public string gpu_bus_id { get; set; }

        /// <summary>
        /// Active vGPU count on this physical GPU
        /// </summary>
        public int active_vgpus { get; set; }

        /// <summary>
        /// Scheduler policy of this physical GPU ("PER_GPU" / "BEST_EFFORT")
        /// </summary>
        public string scheduler_policy { get; set; }
    }
}
