namespace NvidiaGPUDataCollector.Models
{
    /// <summary>
    /// Temperature limits for one physical GPU; each limit stays null when the report omits it.
    /// </summary>
    public class TemperatureDataModel : IDataSourceMember
    {
        /// <summary>
        /// Physical GPU bus ID ("GPU 00000000:C3:00.2")
        /// </summary>
        public string gpu_id { get; set; }

        /// <summary>
        /// Temperature limits in Celsius
        /// </summary>
        public double? gpu_max_operating_temperature_celsius { get; set; }

        public double? gpu_slowdown_temperature_celsius { get; set; }

        public double? gpu_shutdown_temperature_celsius { get; set; }

        public double? gpu_target_temperature_celsius { get; set; }
    }
}
