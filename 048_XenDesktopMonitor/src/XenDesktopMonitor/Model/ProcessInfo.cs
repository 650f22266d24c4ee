using System;
using System.Collections.Generic;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for ProcessInfos in the schema.
    /// </summary>
    public class ProcessInfo
    {
        /// <summary>
        /// Create a new ProcessInfo object.
        /// </summary>
        /// <param name="processKey">Initial value of the ProcessKey property.</param>
        /// <param name="processId">Initial value of the ProcessId property.</param>
        public static ProcessInfo CreateProcessInfo(int processKey, int processId)
        {
            // ProcessKey and ProcessId are separate ints; utilization rows refer to a process by
            // ProcessKey.
            ProcessInfo processInfo = new ProcessInfo();
            // ProcessKey is the value the utilization and summary rows below carry, so it must
            // match theirs.
            processInfo.ProcessKey = processKey;
            processInfo.ProcessId = processId;
            return processInfo;
        }
        /// <summary>
        /// There are no comments for Property ProcessKey in the schema.
        /// </summary>
        public int ProcessKey { get; set; }
        /// <summary>
        /// There are no comments for Property ProcessId in the schema.
        /// </summary>
        public int ProcessId { get; set; }
        /// <summary>
        /// There are no comments for Property ProcessName in the schema.
        /// </summary>
        public string ProcessName { get; set; }
        /// <summary>
        /// There are no comments for Property ProcessCreationDate in the schema.
        /// </summary>
        public global::System.Nullable<global::System.DateTimeOffset> ProcessCreationDate { get; set; }
        /// <summary>
        /// There are no comments for Property ApplicationName in the schema.
        /// </summary>
        public string ApplicationName { get; set; }
        /// <summary>
        /// There are no comments for Property MachineId in the schema.
        /// </summary>
        public global::System.Nullable<global::System.Guid> MachineId { get; set; }
        /// <summary>
        /// There are no comments for Property SessionId in the schema.
        /// </summary>
        public global::System.Nullable<global::System.Guid> SessionId { get; set; }
        /// <summary>
        /// Machine and Session are null unless expanded.
        /// </summary>
        public Machine Machine { get; set; }
        public Session Session { get; set; }
        /// <summary>
        /// The four lists hold raw samples and minute, hour and day summaries; each is null when
        /// not loaded.
        /// </summary>
        public List<ProcessUtilization> ProcessUtilization { get; set; }
        public List<ProcessUtilizationMinuteSummary> ProcessUtilizationMinuteSummary { get; set; }
        public List<ProcessUtilizationHourSummary> ProcessUtilizationHourSummary { get; set; }
        public List<ProcessUtilizationDaySummary> ProcessUtilizationDaySummary { get; set; }
    }
}
