using System;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for MachineMetrics in the schema.
    /// </summary>
    public class MachineMetric
    {
        /// <summary>
        /// Create a new MachineMetric object.
        /// </summary>
        /// <param name="collectedDate">Initial value of the CollectedDate property.</param>
        /// <param name="iops">Initial value of the Iops property.</param>
        /// <param name="latency">Initial value of the Latency property.</param>
        public static MachineMetric CreateMachineMetric(global::System.DateTimeOffset collectedDate, long iops, double latency)
        {
            // A metric sample has no id of its own; it is identified by machine and CollectedDate.
            MachineMetric machineMetric = new MachineMetric();
            machineMetric.CollectedDate = collectedDate;
            // Iops is a whole count held in a long, while Latency is a double.
            machineMetric.Iops = iops;
            machineMetric.Latency = latency;
            return machineMetric;
        }
        /// <summary>
        /// There are no comments for Property MachineId in the schema.
        /// </summary>
        public global::System.Nullable<global::System.Guid> MachineId { get; set; }
        /// <summary>
        /// There are no comments for Property CollectedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset CollectedDate { get; set; }
        /// <summary>
        /// There are no comments for Property Iops in the schema.
        /// </summary>
        public long Iops { get; set; }
        /// <summary>
        /// There are no comments for Property Latency in the schema.
        /// </summary>
        public double Latency { get; set; }
        /// <summary>
        /// Machine is null unless expanded.
        /// </summary>
        public Machine Machine { get; set; }
    }
}
