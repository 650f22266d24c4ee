/*
 * Holds one IOPS and latency sample for a machine at a collection time.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using System;
    
    public class MachineMetric
    {
        public MachineMetric()
        {
        }
        /// <summary>
        /// This type has no id of its own. The factory leaves MachineId and Machine null, so the
        /// machine link is set afterwards.
        /// </summary>
        public static MachineMetric CreateMachineMetric(System.DateTimeOffset collectedDate, long iops, double latency)
        {
            MachineMetric machineMetric = new MachineMetric();
            machineMetric.CollectedDate = collectedDate;
            machineMetric.Iops = iops;
            machineMetric.Latency = latency;
            return machineMetric;
        }
        public Nullable<Guid> MachineId { get; set; }
        public System.DateTimeOffset CollectedDate { get; set; }
        public long Iops { get; set; }
        public double Latency { get; set; }
    
        public Machine Machine { get; set; }
    }
}
