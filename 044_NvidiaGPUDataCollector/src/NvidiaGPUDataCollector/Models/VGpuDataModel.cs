using System;

namespace NvidiaGPUDataCollector.Models
{
    /// <summary>
    /// One vGPU instance as read from the command-line tool. Reference-typed fields stay null and
    /// nullable metrics stay null when the source output does not supply them, so a missing reading
    /// is distinct from a real zero.
    /// </summary>
    public class VGpuDataModel : IDataSourceMember
    {
        /// <summary>
        /// Parameterless so the object can be filled property by property while parsing.
        /// </summary>
        public VGpuDataModel()
        {
        }

        /// <summary>
        /// VGPU ID.
        /// </summary>
        public string vgpu_id { get; set; }

        /// <summary>
        /// GPU ID.
        /// </summary>
        public string gpu_id { get; set; }

        /// <summary>
        /// GPU index.
        /// </summary>
        public int gpu_index { get; set; }

        /// <summary>
        /// Bus ID.
        /// </summary>
        public string bus_id { get; set; }

        /// <summary>
        /// Name of the device.
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// Scheduler policy.
        /// </summary>
        public string scheduler_policy { get; set; }

        // Encoder Statistics

        /// <summary>
        /// Active encoder sessions.
        /// </summary>
        public int? EncoderActiveSessions { get; set; }

        /// <summary>
        /// Average FPS.
        /// </summary>
        public double? EncoderAverageFPS { get; set; }

        /// <summary>
        /// Average latency (ms).
        /// </summary>
        public double? EncoderAverageLatencyMs { get; set; }

        // FBC (Frame Buffer Capture) Statistics

        /// <summary>
        /// Active FBC sessions.
        /// </summary>
        public int? FbcActiveSessions { get; set; }

        /// <summary>
        /// Average FPS for FBC.
        /// </summary>
        public double? FbcAverageFPS { get; set; }

        /// <summary>
        /// Average latency for FBC.
        /// </summary>
        public double? FbcAverageLatencyMs { get; set; }

        // Frame Buffer Usage

        /// <summary>
        /// Total frame buffer size (MiB).
        /// </summary>
        public double? FBTotalMiB { get; set; }

        /// <summary>
        /// Used frame buffer (MiB).
        /// </summary>
        public double? FBUsedMiB { get; set; }

        /// <summary>
        /// Free frame buffer (MiB).
        /// </summary>
        public double? FBFreeMiB { get; set; }

        /// <summary>
        /// Frame buffer usage percentage.
        /// </summary>
        public double? FBUsagePercent { get; set; }
        /// <summary>
        /// These four are not documented here. TypeId is a plain int, so an unset value reads as 0
        /// rather than null.
        /// </summary>
        public string VGpuUUId { get; set; }
        public string VMName { get; set; }
        public string VMId { get; set; }
        public int TypeId { get; set; }

        /// <summary>
        /// Utilization percent for graphics engine
        /// </summary>
        public double? GpuUtilization { get; set; }

        /// <summary>
        /// Utilization percent for framebuffer engine
        /// </summary>
        public double? MemoryUtilization { get; set; }

        /// <summary>
        /// Utilization percent for encoder engine
        /// </summary>
        public double? EncoderUtilization { get; set; }

        /// <summary>
        /// Utilization percent for decoder engine
        /// </summary>
        public double? DecoderUtilization { get; set; }

        /// <summary>
        /// Utilization percent for jpeg engine
        /// </summary>
        public double? JpegUtilization { get; set; }

        /// <summary>
        /// Utilization percent for ofa engine
        /// </summary>
        public double? OfaUtilization { get; set; }
    }
}
