/*
 * Holds one sample of CPU and memory percentages for a process on a machine at a collection time.
 * The sample is tied to the process by ProcessKey and to the machine by MachineId.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using System;
    
    public class ProcessUtilization
    {
        public ProcessUtilization()
        {
        }
        /// <summary>
        /// Sets the date, the key and the two percentages. MachineId and the linked ProcessInfo and
        /// Machine are left null.
        /// </summary>
        public static ProcessUtilization CreateProcessUtilization(System.DateTimeOffset collectedDate, int processKey, double percentCpu, double percentMemory)
        {
            ProcessUtilization processUtilization = new ProcessUtilization();
            processUtilization.CollectedDate = collectedDate;
            processUtilization.ProcessKey = processKey;
            processUtilization.PercentCpu = percentCpu;
            processUtilization.PercentMemory = percentMemory;
            return processUtilization;
        }
        public Nullable<Guid> MachineId { get; set; }
        public System.DateTimeOffset CollectedDate { get; set; }
        public int ProcessKey { get; set; }
        public double PercentCpu { get; set; }
        public double PercentMemory { get; set; }
    
        public ProcessInfo ProcessInfo { get; set; }
        public Machine Machine { get; set; }
    }
}
