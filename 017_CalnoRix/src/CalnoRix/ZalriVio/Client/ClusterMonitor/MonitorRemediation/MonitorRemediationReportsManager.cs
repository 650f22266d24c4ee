/*
 * Turns the outcome of monitor-management requests into events and central audit entries, and
 * decides over WMI whether a remote monitor process stopped, started or restarted.
 * HandleRequestResultReport hands a request to a callback on a one-shot timer, so the blocking
 * poll runs off the caller's thread. Each final-report method queries the target server's process
 * list and then calls SendReport with a succeeded or failed event. SendReport logs and audits an
 * error, if there is one, before emitting the event. The cluster-taking constructor must be used,
 * because the reporting paths read its fields.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using Auditing.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.DataContracts;
using Auditing;
using CalnoRix.Services;
using System;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation;
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using System.Timers;
using System.Management;
using System.Threading;
using CalnoRix.ZalriVio;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation
{
    public class MonitorRemediationReportsManager : IRemediationSendReport
    {
        /// <summary>
        /// The three Send...FinalReport methods have this signature, so any of them can be passed
        /// to HandleRequestResultReport.
        /// </summary>
        public delegate void TimerElapsedHandler(RequestToMonitor request, MonitorClientModel monitorClientModel);
        private EventReportHelper eventReportHelper;
        private IAuditingManager _auditingManager;
        private MonitorCluster cluster;
        /// <summary>
        /// Process name that all three polling methods look for in Win32_Process on the target
        /// server.
        /// </summary>
        private string PREVIOUS_CU_MONITOR_PROCESS_NAME = "dorveTia.exe";
        ILog log = LogManager.GetLogger("MonitorManagementService");
        /// <summary>
        /// Leaves cluster, eventReportHelper and _auditingManager null, so the reporting and
        /// polling methods need an instance built with the other constructor.
        /// </summary>
        public MonitorRemediationReportsManager()
        {
        }

        public MonitorRemediationReportsManager(MonitorCluster cluster)
        {
            this.cluster = cluster;
            eventReportHelper = new EventReportHelper("MonitorManagement");                        
            // The audit manager is resolved once here and reused for every audit insert.
            _auditingManager = ServiceDirector.GetService<IAuditingManager>();
        }

        public void ReportEvent(string requestId, MonitorRequestType monitorRequestType,
            LocalClusterNode localNode, string eventName, string msg = null, string error = null)
        {
            eventReportHelper.ReportMonitorManagementEvent(requestId, MonitorRequestType.RemoteDisconnect, localNode, eventName,
                                            msg, error);
        }

        /// <summary>
        /// The event is emitted whether or not error is set. A non-null error additionally logs and
        /// goes to central auditing with Error status, which ReportToCentralAuditing may still skip
        /// for some request types.
        /// </summary>
        public void SendReport(string requestId, MonitorRequestType monitorRequestType,
            string targetMonitorComputerName, LocalClusterNode localNode, string eventName, string msg = null,
            string error = null)
        {
            if (error != null)
            {
                log.ErrorFormat($"Failed handle RequestId:{requestId} MonitorRequestType:{monitorRequestType} error= {error}", error);
                ReportToCentralAuditing(requestId, monitorRequestType, targetMonitorComputerName, ActionStatus.Error, error);
            }
            eventReportHelper.ReportMonitorManagementEvent(requestId, monitorRequestType, localNode, eventName,
                                               msg, error);
        }

        void IRemediationSendReport.SendReport(string requestId,
            string eventName, string msg,
            string error,
            Dictionary<string, string> extraParams)
        {
            // NodeId, NodeName and NodeSiteId are mandatory. If any is missing, or the dictionary
            // is null, only an audit entry with type Unknown and computer "Unknown" is written,
            // and no event is sent.
            if (extraParams == null || !extraParams.ContainsKey("NodeId") || !extraParams.ContainsKey("NodeName") ||
                !extraParams.ContainsKey("NodeSiteId"))
            {
                MonitorRequestType monRequestErr = MonitorRequestType.Unknown;
                log.ErrorFormat($"Failed handle RequestId:{requestId} MonitorRequestType: missing extra params");
                ReportToCentralAuditing(requestId, monRequestErr, "Unknown", ActionStatus.Error, "Missing extra params");
                return;
            }

            // Enum.Parse is case-sensitive and throws ArgumentException for a name that does not
            // match. For example, "Stop" gives MonitorRequestType.Stop, and a missing key falls
            // back to Unknown. The exception is not caught here.
            MonitorRequestType monitorRequestType =
                extraParams.ContainsKey("MonitorRequestType")
                    ? (MonitorRequestType)Enum.Parse(typeof(MonitorRequestType), extraParams["MonitorRequestType"])
                    : MonitorRequestType.Unknown;
            string targetMonitorComputerName =
                extraParams.ContainsKey("TargetMonitorComputerName") ? extraParams["TargetMonitorComputerName"] : "Unknown";

            string nodeId = extraParams["NodeId"];
            string nodeName = extraParams["NodeName"];
            string nodeSiteId = extraParams["NodeSiteId"];
            if (error != null)
            {                        
                log.ErrorFormat($"Failed handle RequestId:{requestId} MonitorRequestType:{monitorRequestType} error= {error}", error);
                ReportToCentralAuditing(requestId, monitorRequestType, targetMonitorComputerName, ActionStatus.Error, error);
            }            
            // Uses the overload that takes the node fields separately, because this path has no
            // LocalClusterNode.
            eventReportHelper.ReportMonitorManagementEvent(requestId, monitorRequestType, nodeId,
                nodeName, nodeSiteId, eventName, msg, error);
        }

        /// <summary>
        /// Returns without auditing for RemoteDisconnect, LogReport and UserLogsReport. Every other
        /// type, including Unknown, produces one entry that is inserted on a background task whose
        /// result is not awaited.
        /// </summary>
        public void ReportToCentralAuditing(string requestId, MonitorRequestType requestType, string computerName,
            ActionStatus actionStatus, string error = null)
        {
            // we don't save auditing for RemoteDisconnect and report event
            if (requestType == MonitorRequestType.RemoteDisconnect || requestType == MonitorRequestType.LogReport ||
                requestType == MonitorRequestType.UserLogsReport)
                return;

            // generate the action audit log entry
            ActionAuditLogEntry actionAuditLogEntry = AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>(Guid.NewGuid().ToString(), this.GetAuditDictionaryRequestName(requestType), null, null);
            // The group id is a fresh GUID, separate from the entry id generated in the line
            // above.
            actionAuditLogEntry.GroupId = Guid.NewGuid().ToString();
            actionAuditLogEntry.Status = actionStatus;
            actionAuditLogEntry.Details.Add("RequestId", requestId);
            actionAuditLogEntry.Details.Add("Request", requestType.ToString());
            // Reads cluster.LocalNode, so a null cluster makes this throw before the insert is
            // queued.
            actionAuditLogEntry.Details.Add("Local Node ID", cluster.LocalNode.Name);
            actionAuditLogEntry.Details.Add("Target Computer Name", computerName);
            actionAuditLogEntry.ZalriVioVersion = CalnoRix.ZalriVio.Utils.Version.ToString();
            actionAuditLogEntry.Activity = "Monitor Management Activity";
            // The error text is stored only when the status is also Error. An error passed with
            // any other status is dropped.
            if (error != null)
            {
                if(actionStatus == ActionStatus.Error)
                {
                    actionAuditLogEntry.ErrorMessage = error;
                }
            }

            // since the task doesn't depend any other task or managment methods - we run it asynchronusly
            Task<bool> inserted = Task.Run(() => _auditingManager.InsertLogEntry(actionAuditLogEntry));
        }

        public void HandleRequestResultReport(RequestToMonitor request, MonitorClientModel monitorClientModel, TimerElapsedHandler onElapsed)
        {
            // The 1 ms interval with AutoReset false makes Elapsed fire once, on a thread-pool
            // thread. This lets a callback that sleeps for up to two minutes run without blocking
            // the caller.
            System.Timers.Timer InstallCuBeeTimer = new System.Timers.Timer(1.0);
            // Hook up the Elapsed event for the timer. 
            InstallCuBeeTimer.Elapsed += (sender, e) => onElapsed(request, monitorClientModel);
            InstallCuBeeTimer.AutoReset = false;
            InstallCuBeeTimer.Start();
        }

        public void SendStopRequestFinalReport(RequestToMonitor request, MonitorClientModel monitorClientModel)
        {
            bool process_stopped = false;
            int retry_attempts = 0;
            var paUserContext = new paUserContext();
            paUserContext.TargetDomainDnsName = monitorClientModel.DomainFQDN;                    
            paUserContext.TargetMachineDnsName = monitorClientModel.ServrFQDN;
            ConnectionOptions options = new ConnectionOptions();            
            paUserContext.PrepareConnection(options);
            // Targets the remote root\cimv2 namespace. The options were filled by
            // paUserContext.PrepareConnection after its target domain and machine names were set.
            ManagementScope scope = new ManagementScope(@"\\" + monitorClientModel.ServrFQDN + @"\root\cimv2", options);
            try
            {
                scope.Connect();
                ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_Process WHERE Name = '" + PREVIOUS_CU_MONITOR_PROCESS_NAME + "'");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                // Every searcher.Get() call re-runs the query, and the loop keeps polling every 2
                // s while the process is still listed. With a cap of 60 polls, the wait is at most
                // about 120 s.
                while (searcher.Get().Count > 0 && retry_attempts < 60) // retries for up to 2 minutes
                {                    
                    process_stopped = true;
                    Thread.Sleep(2000);
                    retry_attempts++;
                }

                // Success needs the process to have been seen at least once and then gone before
                // the cap. Seen on 3 polls then absent gives attempts 3, a true flag and success.
                // Listed through all 60 polls gives failure. Absent on the first poll leaves the
                // flag false, which also gives failure.
                if (process_stopped && retry_attempts < 60)
                {
                    SendReport(request.RequestId, request.MonitorRequestType, request.TargetMonitorFullComputerName, cluster.LocalNode, "RequestSucceded", null, null);
                }
                else
                {
                    SendReport(request.RequestId, request.MonitorRequestType, request.TargetMonitorFullComputerName, cluster.LocalNode, "RequestFailed", "Failed handle the request", "Failed to stop the monitor service");
                }                    
            }
            catch (Exception e)
            {
                // A failed connect or query, or an exception from SendReport, only reaches the
                // console. No event or audit entry is produced for the request.
                global::System.Console.WriteLine("Failed to check dorveTia process status with WMI: " + e.Message);                
            }
        }

        public void SendStartRequestFinalReport(RequestToMonitor request, MonitorClientModel monitorClientModel)
        {
            bool process_started = false;
            int retry_attempts = 0;
            var paUserContext = new paUserContext();
            paUserContext.TargetDomainDnsName = monitorClientModel.DomainFQDN;
            paUserContext.TargetMachineDnsName = monitorClientModel.ServrFQDN;
            ConnectionOptions options = new ConnectionOptions();            
            paUserContext.PrepareConnection(options);
            ManagementScope scope = new ManagementScope(@"\\" + monitorClientModel.ServrFQDN + @"\root\cimv2", options);
            try
            {
                scope.Connect();
                ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_Process WHERE Name = '" + PREVIOUS_CU_MONITOR_PROCESS_NAME + "'");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                // The post-increment runs at most 60 iterations. The loop stops at the first poll
                // that lists the process and sleeps 2 s only after a miss, so the wait is about
                // 120 s at worst.
                while (retry_attempts++ < 60) // up to 2 minutes
                {
                    if (searcher.Get().Count > 0)
                    {                     
                        process_started = true;
                        break;
                    }
                    Thread.Sleep(2000);
                }

                if (process_started)
                {
                    SendReport(request.RequestId, request.MonitorRequestType, request.TargetMonitorFullComputerName, cluster.LocalNode, "RequestSucceded", null, null);
                }
                else
                {
                    SendReport(request.RequestId, request.MonitorRequestType, request.TargetMonitorFullComputerName, cluster.LocalNode, "RequestFailed", "Failed handle the request", "Failed to start the monitor service");
                }

            }
            catch (Exception e)
            {
                // As in the stop path, a WMI failure here is only printed, and no report is sent.
                global::System.Console.WriteLine("Failed to check dorveTia process status with WMI: " + e.Message);                
            }
        }

        public void SendRestartRequestFinalReport(RequestToMonitor request, MonitorClientModel monitorClientModel)
        {
            bool process_started = false;
            var paUserContext = new paUserContext();
            paUserContext.TargetDomainDnsName = monitorClientModel.DomainFQDN;
            paUserContext.TargetMachineDnsName = monitorClientModel.ServrFQDN;
            ConnectionOptions options = new ConnectionOptions();
            paUserContext.PrepareConnection(options);
            ManagementScope scope = new ManagementScope(@"\\" + monitorClientModel.ServrFQDN + @"\root\cimv2", options);
            try
            {
                scope.Connect();
                ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_Process WHERE Name = '" + PREVIOUS_CU_MONITOR_PROCESS_NAME + "'");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                // Restart is judged by a single check after a fixed 120 s wait. Only presence at
                // that moment counts, not whether the process went down in between.
                Thread.Sleep(60000 * 2); // 2 minutes to restart
                // Any matching process counts as running, so more than one instance also counts as
                // success.
                if (searcher.Get().Count > 0)
                {                    
                    process_started = true;
                }            

                if(process_started)
                {
                    SendReport(request.RequestId, request.MonitorRequestType, request.TargetMonitorFullComputerName, cluster.LocalNode, "RequestSucceded", null, null);                    
                }
                else
                {
                    SendReport(request.RequestId, request.MonitorRequestType, request.TargetMonitorFullComputerName, cluster.LocalNode, "RequestFailed", "Failed handle the request", "Failed to restart the monitor service");                    
                }
            }
            catch (Exception e)
            {
                global::System.Console.WriteLine("Failed to check dorveTia process status with WMI: " + e.Message);
            }
        }

        /// <summary>
        /// Produces the request name shown in audit entries. Types without a case, including
        /// Unknown, fall back to the text of MonitorRequestType.Unknown.
        /// </summary>
        private string GetAuditDictionaryRequestName(MonitorRequestType monitorRequestType)
        {
            switch (monitorRequestType)
            {
                case MonitorRequestType.Start:
                    return "Start Monitor Request";
                case MonitorRequestType.Stop:
                    return "Stop Monitor Request";
                case MonitorRequestType.Restart:
                    return "Restart Monitor Request";
                case MonitorRequestType.SetMonitorPublicDnsName:
                    return "Set Public DNS Name Request";
                case MonitorRequestType.ChangeMonitorCapacity:
                    return "Change Monitor Capacity Request";
                case MonitorRequestType.RemoteDisconnect:
                    return "Change Monitor LogLevel";
                case MonitorRequestType.SetMaintenanceMode:
                    return "Set Monitor To Maintenance Mode Request";
                case MonitorRequestType.SetGCMode:
                    return "Set Monitor GC Mode Request";
                default:
                    return MonitorRequestType.Unknown.ToString();
            }
        }
    }
}
