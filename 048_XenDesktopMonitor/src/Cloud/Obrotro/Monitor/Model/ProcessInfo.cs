/*
 * Describes one process seen on a machine, identified by an integer key and its process id. It has
 * an optional name, creation time and application name, and links to its owning machine and
 * session. It also carries lists of its raw utilization samples and of its minute, hour and day
 * summaries.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using System;
    using System.Collections.Generic;
    
    public class ProcessInfo
    {
        public ProcessInfo()
        {
        }
        /// <summary>
        /// Sets only the key and the process id. Every other property, including all four lists,
        /// starts as null.
        /// </summary>
        public static ProcessInfo CreateProcessInfo(int processKey, int processId)
        {
            ProcessInfo processInfo = new ProcessInfo();
            processInfo.ProcessKey = processKey;
            processInfo.ProcessId = processId;
            return processInfo;
        }
        public int ProcessKey { get; set; }
        public int ProcessId { get; set; }
        public string ProcessName { get; set; }
        public Nullable<System.DateTimeOffset> ProcessCreationDate { get; set; }
        public string ApplicationName { get; set; }
        public Nullable<Guid> MachineId { get; set; }
        public Nullable<Guid> SessionId { get; set; }
    
        public Machine Machine { get; set; }
        public Session Session { get; set; }
        public List<ProcessUtilization> ProcessUtilization { get; set; }
        public List<ProcessUtilizationMinuteSummary> ProcessUtilizationMinuteSummary { get; set; }
        public List<ProcessUtilizationHourSummary> ProcessUtilizationHourSummary { get; set; }
        public List<ProcessUtilizationDaySummary> ProcessUtilizationDaySummary { get; set; }
    }
}
