using System;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for ProcessUtilizations in the schema.
    /// </summary>
    public class ProcessUtilization
    {
        /// <summary>
        /// Create a new ProcessUtilization object.
        /// </summary>
        /// <param name="collectedDate">Initial value of the CollectedDate property.</param>
        /// <param name="processKey">Initial value of the ProcessKey property.</param>
        /// <param name="percentCpu">Initial value of the PercentCpu property.</param>
        /// <param name="percentMemory">Initial value of the PercentMemory property.</param>
        public static ProcessUtilization CreateProcessUtilization(global::System.DateTimeOffset collectedDate, int processKey, double percentCpu, double percentMemory)
        {
            // A sample is identified by CollectedDate and ProcessKey together with MachineId.
            ProcessUtilization processUtilization = new ProcessUtilization();
            processUtilization.CollectedDate = collectedDate;
            processUtilization.ProcessKey = processKey;
            // Both values are percentages stored as doubles.
            processUtilization.PercentCpu = percentCpu;
            processUtilization.PercentMemory = percentMemory;
            return processUtilization;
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
        /// There are no comments for Property ProcessKey in the schema.
        /// </summary>
        public int ProcessKey { get; set; }
        /// <summary>
        /// There are no comments for Property PercentCpu in the schema.
        /// </summary>
        public double PercentCpu { get; set; }
        /// <summary>
        /// There are no comments for Property PercentMemory in the schema.
        /// </summary>
        public double PercentMemory { get; set; }
        /// <summary>
        /// ProcessInfo and Machine are null unless expanded.
        /// </summary>
        public ProcessInfo ProcessInfo { get; set; }
        public Machine Machine { get; set; }
    }
}
