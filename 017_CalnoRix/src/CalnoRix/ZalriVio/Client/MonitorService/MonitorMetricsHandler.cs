/*
 * Collects health and load figures about the local monitor into one record, built with the name
 * "MonitorMetrics" and the local monitor's client id, and keeps it in the "Local Aggregation"
 * records database. Start creates a timer whose callback, UpdateMetrics, runs each pass under a
 * lock. The first pass that finds the public configuration loaded and the local monitor registered
 * inserts the record along with its hardware figures. Each later pass calls a chain of Update
 * methods that catch their own exceptions, so a failing source keeps its earlier value while the
 * rest still run. Health is scored last from values written in that pass, and UpdateInitialMetrics
 * then saves the record whether the pass succeeded or threw.
 */
using FolderTreeSync;
using AppLoadTimeTracing;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using Microsoft.Win32;
using CalnoRix.API;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Throttling;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.ZalriVio.Stats;
using static CalnoRix.ZalriVio.Utils;
using CalnoRix.Services;
using CalnoRix.WMI;
using System;
using System.Diagnostics;
using System.Management;
using System.ServiceProcess;
using System.Text;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.MonitorService
{
    public class MonitorMetricsHandler
    {
        /// <summary>
        /// Period of the metrics timer in milliseconds. The timer is created with a due time of 0,
        /// so the first pass runs at once and later passes follow every 3000 ms.
        /// </summary>
        private const int TimerDelayMs                = 3000;

        private static readonly log4net.ILog mLog     = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.MonitorMetricsHandler");

        /// <summary>
        /// Gives access to the console engine, logon controller, error buffer, connection logger
        /// and historical reporting factory that most Update methods read.
        /// </summary>
        private IMonitorMetricsSources       m_SourcesLocator;
        private Timer                        m_UpdateMetricsTimer;
        private IRecordsDB                   m_RecordsDB;
        private IRoleManager                 m_RoleManager;
        private IClusterController           m_ClusterManager;
        private IAgentConnectionProvider     m_AgentConnectionProvider;
        private ISiteMap                     m_SiteMap;
        private ICorePublicConfigurationComponentManager m_CorePublicComponentManager;
        private IInformationSourceEngine     m_InformationSourceEngine;
        private IReservationSource           m_ReservationSource;
        private AutomatedActionHealthCalculator m_AutomatedActionHealthCalculator;
        /// <summary>
        /// One-hour window of data collection cycle lengths. UpdateDataCollectionMetrics feeds it,
        /// and its average drives part of the health score.
        /// </summary>
        private SlidingWindow                m_DataCollectionSlidingWindow;
        
        /// <summary>
        /// DateTime.MinValue means "not read yet". UpdateMonitorStartTimeMetric keeps asking the
        /// process list until it gets another value, then caches it.
        /// </summary>
        private DateTime                     m_MonitorStartTime;

        /// <summary>
        /// The single metrics record this instance keeps. It stays null until
        /// CreateMonitorRecordData finds the local monitor. After that the same object is updated
        /// in place and saved on every pass.
        /// </summary>
        private ZalriVioRecordData          m_MonitorRecordData;
        /// <summary>
        /// Holds the default DateTime until UpdateLastGetSharedCredentialsResponseTime is called.
        /// Every pass writes whatever value it holds at that moment.
        /// </summary>
        private DateTime                     m_LastCredentialsFetch;
        /// <summary>
        /// Timer callbacks run on pool threads and can overlap if a pass takes longer than the
        /// period. This lock makes passes run one at a time over the shared record.
        /// </summary>
        private readonly object              m_UpdateTimerHandlerLocker = new object();
        private IErrorProvider               m_ErrProvider;
        private IMonitorStateMachine         m_StateMachine;
        private apiProcess                   m_Process;
        /// <summary>
        /// Set on each call to CreateMonitorRecordData. The model metrics and UpdateInitialMetrics
        /// read identity and capacity from it, and once the record exists it is no longer
        /// refreshed.
        /// </summary>
        private MonitorClientModel           m_LocalMonitor;
        /// <summary>
        /// Resolves its collaborators once from ServiceDirector, the cluster controller and the
        /// console engine. The information source engine and reservation source come from
        /// TryGetService, and later code treats a missing reservation source as zero weight. The
        /// sliding window starts at construction time, and the process wrapper is bound to the
        /// current process id so it can sample this process's own memory.
        /// </summary>
        public MonitorMetricsHandler(IMonitorMetricsSources monitorMetricsSources)
        {
            m_SourcesLocator                = monitorMetricsSources;
            // The records database is the cluster's "Local Aggregation" catalog entry.
            // MonitorRecordsDB exposes it for the insert and the later updates.
            m_RecordsDB                     = ServiceDirector.GetService<IClusterController>().Cluster.DBCatalog["Local Aggregation"];
            m_ClusterManager                = ServiceDirector.GetService<IClusterController>();
            m_RoleManager                   = m_ClusterManager.FindComponent<IRoleManager>();
            var cluster                     = m_ClusterManager.Cluster;
            m_AgentConnectionProvider       = m_SourcesLocator.paConsoleEngine.GetService(typeof(IAgentConnectionProvider)) as IAgentConnectionProvider;
            m_CorePublicComponentManager    = ServiceDirector.GetService<ICorePublicConfigurationComponentManager>();
            m_InformationSourceEngine       = ServiceDirector.TryGetService<IInformationSourceEngine>(null);
            m_ReservationSource             = ServiceDirector.TryGetService<IReservationSource>("engine");
            m_DataCollectionSlidingWindow   = new SlidingWindow(DateTime.Now, TimeSpan.FromHours(1));
            m_AutomatedActionHealthCalculator = new AutomatedActionHealthCalculator();
            m_ErrProvider                   = ServiceDirector.GetService<ISystem>()?.GetProvider<IErrorProvider>();
            m_StateMachine                  = m_ClusterManager.FindComponent<IMonitorStateMachine>();
            m_SiteMap                       = ServiceDirector.GetService<ISiteMap>();
            m_MonitorStartTime              = DateTime.MinValue;
            var process                     = Process.GetCurrentProcess();
            var processId                   = process.Id;
            m_Process                       = new apiProcess(processId, process.ProcessName);
        }

        /// <summary>
        /// Starts the periodic passes. Stop disposes the timer created here, so Start has to be
        /// called before Stop.
        /// </summary>
        public void Start()
        {
            StartUpdateTimer();
        }

        public void Stop()
        {
            mLog.Debug("Stop collecting monitor metrics");
            m_UpdateMetricsTimer.Dispose();
        }

        /// <summary>
        /// Records when shared credentials were last received. The next pass stores it under
        /// "LastCredentialsFetch".
        /// </summary>
        public void UpdateLastGetSharedCredentialsResponseTime(DateTime time)
        {
            m_LastCredentialsFetch = time;
        }

        private void StartUpdateTimer()
        {
            mLog.Debug("Start collecting monitor metrics");
            // dueTime 0 runs UpdateMetrics immediately, and the period repeats it every
            // TimerDelayMs. The state argument is null and UpdateMetrics ignores it.
            m_UpdateMetricsTimer = new Timer(new TimerCallback(UpdateMetrics), null, 0, TimerDelayMs);
        }

        /// <summary>
        /// Returns true only when this call created the record. It returns false when the local
        /// monitor isn't in the monitor clients model yet, and also when a record already exists.
        /// </summary>
        private bool CreateMonitorRecordData()
        {
            m_LocalMonitor = ServiceMonitorInfo.FindLocalMonitor(m_SourcesLocator.paConsoleEngine.MonitorClientsComponent.Model);
            if (m_LocalMonitor == null)
                return false;

            if (m_MonitorRecordData == null)
            {
                m_MonitorRecordData = new ZalriVioRecordData("MonitorMetrics", m_LocalMonitor.ClientId);

                // The record is inserted before the hardware figures are added. Those figures
                // reach the database at the end of the pass, when UpdateInitialMetrics calls
                // UpdateRecord.
                RecordsDBExtensions.Insert(MonitorRecordsDB, m_MonitorRecordData);

                // Hardware is read only here, once per record, because CPU speed, core count and
                // physical memory are not expected to change while the process runs.
                UpdateMonitorHardwareMetrics();
                return true;
            }
            return false;
        }

        /// <summary>
        /// A pass exits quietly until the public configuration is loaded and the record exists, and
        /// in that case nothing is saved. Once both hold, the Update methods run in a fixed order.
        /// UpdateMonitorStatusMetrics, UpdateMonitorMemoryUsage, UpdateDataCollectionMetrics,
        /// UpdateActionsMetrics, UpdateClusterStateMetrics and UpdateMonitorRolesMetric write the
        /// values that CalculateMonitorHealth reads, so UpdateMonitorHealthMetric must stay after
        /// them.
        /// </summary>
        public void UpdateMetrics(object stateInfo)
        {
            lock (m_UpdateTimerHandlerLocker)
                try
                {
                    if(!m_SourcesLocator.paConsoleEngine.PublicConfiguration.IsPublicConfigurationLoaded)
                    {
                        return;
                    }
                    if (m_MonitorRecordData == null)
                    {
                        if (!CreateMonitorRecordData())
                        {
                            //Monitor client can be still unregistered, so try to update metrics later
                            return;
                        }
                    }

                    UpdateMonitorStartTimeMetric();
                    UpdateSiteName();
                    UpdateMonitorStatusMetrics();
                    UpdateMonitorAdditionalModelMetrics();
                    UpdateConnectionsMetrics();
                    UpdateInsightStatisticsMetric();
                    UpdateDataCollectionMetrics();
                    UpdateMonitorRolesMetric();
                    UpdateMonitorMemoryUsage();
                    UpdateMonitorErrors();
                    UpdateActionsMetrics();
                    UpdateClusterStateMetrics();
                    UpdateMonitorCpuMetric();
                    UpdateMonitorTotalWeightUsage();
                    UpdateInstallationMetrics();
                    UpdateMonitorProcessMetrics();
                    UpdateStreamingMetricsMetrics();
                    m_MonitorRecordData.AddOrUpdateProperty("MonitorVersion", CalnoRix.ZalriVio.Utils.Version.ToString());
                    m_MonitorRecordData.AddOrUpdateProperty("LastCredentialsFetch", m_LastCredentialsFetch);
                    UpdateMonitorHealthMetric();

                    // Saving happens here on success and again in the catch below, so figures
                    // gathered before an exception still reach the database.
                    UpdateInitialMetrics();
                }
                catch (Exception ex)
                {
                    mLog.ErrorFormat("Failed to update the 'MonitorMetrics' table. Exception: {0}", ex.ToString());
                    UpdateInitialMetrics();
                }
        }

        /// <summary>
        /// Writes two separate views of the monitor. The logon controller's status enum feeds the
        /// health gate, while the operating system service state is stored only as text.
        /// </summary>
        private void UpdateMonitorStatusMetrics()
        {
            try
            {
                eMonitorStatus status = m_SourcesLocator.MonitorLogonController.MonitorStatus;
                string serviceStatus = GetMonitorServiceStatus();
                m_MonitorRecordData.AddOrUpdateProperty("MonitorStatus", status.ToString());
                m_MonitorRecordData.AddOrUpdateProperty("MonitorServiceStatus", serviceStatus);
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("MonitorMetrics failed to update StatusMetrics", ex);
            }
        }

        /// <summary>
        /// Any exception from CalculateMonitorHealth, such as a value of an unexpected type in the
        /// record, is logged here, and the previous "MonitorHealth" value is left as it was.
        /// </summary>
        private void UpdateMonitorHealthMetric()
        {
            try
            {
                var monitorHealth = CalculateMonitorHealth(m_MonitorRecordData);
                m_MonitorRecordData.AddOrUpdateProperty("MonitorHealth", monitorHealth);
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("MonitorMetrics failed to update Health", ex);
            }
        }

        private void UpdateStreamingMetricsMetrics()
        {
            try
            {
                var activator = ServiceDirector.TryGetService<StreamingHistoricalReportingActivator>(null);
                // When no streaming activator is registered, DateTime.MinValue is stored. It is
                // converted to UTC just like a real upload time.
                var latestUploadTime = activator?.LatestUploadTime ?? DateTime.MinValue;
                m_MonitorRecordData.AddOrUpdateProperty("LastStreamingUpload", latestUploadTime.ToUniversalTime());
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("MonitorMetrics failed to update StreamingMetrics", ex);
            }
        }

        private void UpdateInstallationMetrics()
        {
            try
            {
                var isAgentInstalled = IsAgentInstalled();
                m_MonitorRecordData.AddOrUpdateProperty("IsAgentInstalled", isAgentInstalled);
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("MonitorMetrics failed to update IsAgentInstalled", ex);
            }
        }

        private void UpdateMonitorCpuMetric()
        {
            try
            {
                var stats             = StatsController.GetController();
                // If the stats controller or the "process" model is missing, processStats is null
                // and reading CPU throws. The catch then leaves the previous "MonitorCPU" value in
                // place.
                var processStats  = stats?.GetStatModel<ProcessResourceStats>("process");
                m_MonitorRecordData.AddOrUpdateProperty("MonitorCPU", processStats.CPU);
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("MonitorMetrics failed to update CPU", ex);
            }
        }

        private void UpdateSiteName()
        {
            try
            {
                var cluster                      = m_ClusterManager.Cluster;
                // The site is looked up by the local cluster node's SiteId. A null cluster or node
                // passes null, and a missing site only logs, so "SiteName" keeps its earlier
                // value.
                var clusterSiteModel = m_SiteMap.GetSiteBySiteId(cluster?.LocalNode?.SiteId);
                if (clusterSiteModel != null)
                {
                    m_MonitorRecordData.AddOrUpdateProperty("SiteName", clusterSiteModel.SiteName);
                }
                else
                {
                    mLog.ErrorFormat("MonitorMetrics failed to update SiteName");
                }
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("MonitorMetrics failed to update SiteName", ex);
            }
        }

        private void UpdateClusterStateMetrics()
        {
            try
            {
                if (m_StateMachine != null && m_StateMachine.MembershipState != null)
                {
                    m_MonitorRecordData.AddOrUpdateProperty("ClusterMembershipState", m_StateMachine.MembershipState.Position.ToString());
                    // Alignment is derived from the same membership position: any position other
                    // than 0 is stored as aligned. CalculateMonitorHealth returns 0 when this is
                    // false.
                    m_MonitorRecordData.AddOrUpdateProperty("IsAlignedWithMaster", m_StateMachine.MembershipState.Position != 0);
                }
                // Connection and membership keys are written only when their sources exist.
                // Accessibility of the configuration service is written on every pass.
                if (m_SourcesLocator.ConfigurationConnectionStatus != null)
                {
                    bool connectedToConfiguration = m_SourcesLocator.ConfigurationConnectionStatus.ConnectionStatus == CalnoRix.Configuration.Communicaton.ConfigurationConnectionStatus.Connected;
                    m_MonitorRecordData.AddOrUpdateProperty("ConnectedToConfiguration", connectedToConfiguration);
                }
                m_MonitorRecordData.AddOrUpdateProperty("IsConfigurationServiceAccessible", m_CorePublicComponentManager.IsCoreConfigurationAccessible);
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("MonitorMetrics failed to update ClusterStateMetrics", ex);
            }
        }

        private void UpdateActionsMetrics()
        {
            try
            {
                var stats             = StatsController.GetController();
                var incidentsStats = stats?.GetStatModel<IncidentTriggersStats>("incidents");
                if (incidentsStats != null)
                {
                    // The calculator accumulates incident stats across passes. Its health text is
                    // written on every pass, even when no new stats arrived in this one.
                    m_AutomatedActionHealthCalculator.UpdateValues(incidentsStats);
                    m_MonitorRecordData.AddOrUpdateProperty("ActionsQueueSize", incidentsStats.ActionsQueueSize);
                }
                m_MonitorRecordData.AddOrUpdateProperty("AutomatedActionsHealth", m_AutomatedActionHealthCalculator.GetAutomatedActionHealth().ToString());
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("MonitorMetrics failed to update ActionsMetrics", ex);
            }
        }

        private void UpdateMonitorStartTimeMetric()
        {
            try
            {
                // GetMonitoStartTime returns default, which equals MinValue, when no matching
                // process is found. In that case the lookup is simply repeated on the next pass.
                if (m_MonitorStartTime == DateTime.MinValue)
                {
                    m_MonitorStartTime = GetMonitoStartTime();
                }
                m_MonitorRecordData.AddOrUpdateProperty("MonitorStartTime", m_MonitorStartTime.ToUniversalTime());
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("MonitorMetrics failed to update MonitorStartTime", ex);
            }
        }

        private void UpdateMonitorErrors()
        {
            try
            {
                var monitorErrors = GetMonitorErrors();
                string strErrorNames;
                // The flags value is turned to text, split on whitespace and rejoined with single
                // spaces by BuildMonitorRoles. ExportSchedule errors are included here even though
                // health scoring ignores them.
                strErrorNames = BuildMonitorRoles(monitorErrors.ToString().Split());
                m_MonitorRecordData.AddOrUpdateProperty("MonitorErrors", strErrorNames);
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("MonitorMetrics failed to update monitor errors", ex);
            }
        }

        private void UpdateMonitorMemoryUsage()
        {
            try
            {
                var memoryLoad = GetMemoryLoad();
                // GetMemoryLoad returns -1 when the native call fails. Zero is treated the same
                // way, so only a positive load percentage is stored.
                if (memoryLoad > 0)
                {
                    m_MonitorRecordData.AddOrUpdateProperty("MemoryUsage", memoryLoad);
                }
                else
                {
                    mLog.ErrorFormat("Failed to get MemoryUsage in 'MonitorMetrics' table");
                }
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("MonitorMetrics failed to update MemoryUsage", ex);
            }
        }

        private void UpdateMonitorRolesMetric()
        {
            try
            {
                var activeRolesMask = m_RoleManager.GetRoleActivator().GetActiveRoleMask();
                // A mask of 0 gives an empty string. Any other mask is cast to eRole and its text
                // normalised by BuildMonitorRoles. An empty "MonitorRoles" makes
                // CalculateMonitorHealth return 0.
                string activeRolesStr = activeRolesMask == 0 ? string.Empty : BuildMonitorRoles(((eRole)activeRolesMask).ToString().Split());
                m_MonitorRecordData.AddOrUpdateProperty("MonitorRoles", activeRolesStr);
                m_MonitorRecordData.AddOrUpdateProperty("IsInMaintananceMode", m_RoleManager.IsInMaintananceMode);
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("MonitorMetrics failed to update monitor roles", ex);
            }
        }

        private void UpdateMonitorAdditionalModelMetrics()
        {
            try
            {
                // These identity values come from the model captured when the record was created.
                // UpdateInitialMetrics also fills "sName" and "SiteID" when this method failed
                // before writing them.
                m_MonitorRecordData.AddOrUpdateProperty("sName", m_LocalMonitor.NetBios);
                m_MonitorRecordData.AddOrUpdateProperty("MonitorFQDN", m_LocalMonitor.ServrFQDN);
                m_MonitorRecordData.AddOrUpdateProperty("MonitorTemplate", m_LocalMonitor.ClusterTemplate);
                m_MonitorRecordData.AddOrUpdateProperty("SiteID", m_LocalMonitor.ClusterSite);
                m_MonitorRecordData.AddOrUpdateProperty("PublicDNSName", m_LocalMonitor.PublicDNSName);
                m_MonitorRecordData.AddOrUpdateProperty("Capacity", m_LocalMonitor.ClusterNodeCapacity);

                // The method returns -1 only when the model is null. In that case "CapacityUsage"
                // is left as it was rather than being overwritten.
                var capacityUsagePercentage = CalculateMonitorCapacityUsagePercentage(m_LocalMonitor);
                if (capacityUsagePercentage >= 0)
                {
                    m_MonitorRecordData.AddOrUpdateProperty("CapacityUsage", capacityUsagePercentage);
                }
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("MonitorMetrics failed to update monitor model metrics", ex);
            }
        }

        private void UpdateDataCollectionMetrics()
        {
            try
            {
                // The current cycle is stored rounded to two decimals, while the window receives
                // the unrounded value. The window's average and maximum cover the last hour of
                // passes.
                m_MonitorRecordData.AddOrUpdateProperty("DataCollectionInterval", Math.Round(m_AgentConnectionProvider.ActiveCollectionCycleInSec, 2));
                m_DataCollectionSlidingWindow.AddNewValue(m_AgentConnectionProvider.ActiveCollectionCycleInSec);
                m_MonitorRecordData.AddOrUpdateProperty("AverageDataCollectionInterval", m_DataCollectionSlidingWindow.GetWindowAverage());
                m_MonitorRecordData.AddOrUpdateProperty("MaxDataCollectionInterval", m_DataCollectionSlidingWindow.GetWindowMax());
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("MonitorMetrics failed to update DataCollectionInterval metrics", ex);
            }
        }

        private void UpdateInsightStatisticsMetric()
        {
            try
            {
                // Without a factory or uploader summary, only a log line is written. The uploader
                // keys keep their earlier values.
                if(m_SourcesLocator.HistoricalReportingFactory == null || m_SourcesLocator.HistoricalReportingFactory.UploaderSummary == null)
                {
                    mLog.ErrorFormat("MonitorMetrics failed to update UploaderStatus");
                    return;
                }
                var uploaderStatus = m_SourcesLocator.HistoricalReportingFactory.UploaderSummary;
                m_MonitorRecordData.AddOrUpdateProperty("UploaderConnected", uploaderStatus.UploaderConnected);
                // "LastInsightsUpload" changes only after a successful upload, so it always holds
                // the time of the last good upload rather than the last attempt.
                if (uploaderStatus.LastUploadSucceeded)
                {
                    m_MonitorRecordData.AddOrUpdateProperty("LastInsightsUpload", uploaderStatus.LastUploadUTC.ToUniversalTime());
                }

            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("MonitorMetrics failed to update UploaderStatus", ex);
            }
        }

        private void UpdateConnectionsMetrics()
        {
            try
            {
                var dataSourcesTypesNumbers = m_SourcesLocator.ConnectionsMetricsLogger.ConnectedBySchema;
                if(m_MonitorRecordData == null)
                {
                	//Dont try to update metrics further 
                    mLog.ErrorFormat("MonitorMetrics failed to update DataSourcesMetrics");
                    return;
                }
                m_MonitorRecordData.AddOrUpdateProperty("ConnectedInboundAgents", dataSourcesTypesNumbers.Computers);
                m_MonitorRecordData.AddOrUpdateProperty("ConnectedOutboundAgents", dataSourcesTypesNumbers.OutboundComputers);
                m_MonitorRecordData.AddOrUpdateProperty("ConnectedOutboundExtensions", dataSourcesTypesNumbers.OutboundExtensions);
                m_MonitorRecordData.AddOrUpdateProperty("ConnectedHypervisors", dataSourcesTypesNumbers.Hypervisors);
                m_MonitorRecordData.AddOrUpdateProperty("ConnectedEUCSites", dataSourcesTypesNumbers.XDSites);
                m_MonitorRecordData.AddOrUpdateProperty("ConnectedClouds", dataSourcesTypesNumbers.Cloud);
                m_MonitorRecordData.AddOrUpdateProperty("ConnectedNetScalers", dataSourcesTypesNumbers.NetScaler);
                m_MonitorRecordData.AddOrUpdateProperty("OutboundConnectionErrors", m_SourcesLocator.ConnectionsMetricsLogger.GetOutboundConnectionErrors());
                // The total leaves out OutboundExtensions. For example, 10 inbound, 5 outbound, 2
                // hypervisors, 1 site, 0 clouds and 3 NetScalers give 21, whatever the extension
                // count is.
                var connections = dataSourcesTypesNumbers.Computers + 
                            dataSourcesTypesNumbers.OutboundComputers +
                            dataSourcesTypesNumbers.Hypervisors + 
                            dataSourcesTypesNumbers.XDSites +
                            dataSourcesTypesNumbers.Cloud+
                            dataSourcesTypesNumbers.NetScaler;
                m_MonitorRecordData.AddOrUpdateProperty("ConnectedResources", connections);
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("MonitorMetrics failed to update DataSourcesMetrics", ex);
            }
        }

        /// <summary>
        /// Final step of every pass after the record exists. It refreshes status, fills site and
        /// identity keys only when missing, then persists the whole record with UpdateRecord.
        /// </summary>
        private void UpdateInitialMetrics()
        {
            // When the failure came before the record was created, there is nothing to save yet.
            if (m_MonitorRecordData == null)
                return;

            UpdateMonitorStatusMetrics();
            if (!m_MonitorRecordData.HasProperty("SiteName"))
            {
                UpdateSiteName();
            }
            if (!m_MonitorRecordData.HasProperty("SiteID"))
            {
                m_MonitorRecordData.AddOrUpdateProperty("SiteID", m_LocalMonitor.ClusterSite);
            }
            if (!m_MonitorRecordData.HasProperty("sName"))
            {
                m_MonitorRecordData.AddOrUpdateProperty("sName", m_LocalMonitor.NetBios);
            }

            MonitorRecordsDB.UpdateRecord(m_MonitorRecordData);
        }

        private void UpdateMonitorProcessMetrics()
        {
            try
            {
                // SampleData refreshes the process figures, and both sizes are divided by
                // MemorySize.MEGA using integer division on ulong. When no data is available, both
                // keys are set to null, so stale sizes are not kept.
                m_Process?.SampleData();
                ulong? privateUsageMb = null;
                ulong? workingSetSizeMb = null;
                if(m_Process?.Data != null)
                {
                    privateUsageMb = m_Process?.Data?.iPrivateUsage / MemorySize.MEGA;
                    workingSetSizeMb = m_Process?.Data?.iWorkingSetSize / MemorySize.MEGA;
                }
                else
                {
                    mLog.InfoFormat("Failed to update 'MonitorProcessPrivateUsage' and 'MonitorProcessWorkingSetSize' metrics");
                }
                m_MonitorRecordData.AddOrUpdateProperty("MonitorProcessPrivateUsage", privateUsageMb);
                m_MonitorRecordData.AddOrUpdateProperty("MonitorProcessWorkingSetSize", workingSetSizeMb);
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("MonitorMetrics failed to update MonitorProcessMetrics", ex);
            }

        }

        /// <summary>
        /// Returns the text of the operating system service state, such as Running or Stopped. If
        /// the status can't be read, for example because the service isn't installed, the error is
        /// logged and an empty string is returned.
        /// </summary>
        private string GetMonitorServiceStatus()
        {
            string serviceName = "dorveTia";
            using (ServiceController serviceController = new ServiceController(serviceName))
            {
                try
                {
                    return serviceController.Status.ToString();
                }
                catch (Exception ex)
                {
                    mLog.ErrorFormat($"Failed to get service {serviceName} status", ex.Message);
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Takes the start time of the first process found under that name. Process.StartTime is in
        /// local time, and the caller converts it to UTC before storing it.
        /// </summary>
        private DateTime GetMonitoStartTime()
        {
            Process[] monitorProcess = Process.GetProcessesByName("dorveTia");

            if (monitorProcess.Length == 0)
                return default;

            return monitorProcess[0].StartTime;
        }

        /// <summary>
        /// The agent counts as installed when its service key exists under HKEY_LOCAL_MACHINE.
        /// OpenSubKey returns null for a missing key, and the service's state is not checked.
        /// </summary>
        private bool IsAgentInstalled()
        {
            string serviceName = "cuAgent";
            string cuAgentRegistryPath = "SYSTEM\\CurrentControlSet\\Services\\" + serviceName;

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(cuAgentRegistryPath))
            {
                if (key != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Usage is the weight of connected sources plus reserved outbound weight, as a percentage
        /// of node capacity, rounded to two places. For example, 120 plus 30 against a capacity of
        /// 200 gives 75. A capacity of 0 or less gives 0, and a failed weight query leaves that
        /// part at 0.
        /// </summary>
        private double CalculateMonitorCapacityUsagePercentage(MonitorClientModel clientModel)
        {
            if (clientModel == null)
            {
                return -1;
            }
            var totalWeightUsedByOutboundConnections = 0f;
            var totalWeigthUsesByComputerConnections = 0f;

            try
            {
                totalWeigthUsesByComputerConnections = m_InformationSourceEngine.GetTotalWeightForConnectedSources();
                // A missing reservation source counts as zero outbound weight.
                totalWeightUsedByOutboundConnections = m_ReservationSource?.GetReservationWeight() ?? 0f;
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat($"Failed to calculate capacity usage - {ex}");
            }

            var monitorCapacity = clientModel.ClusterNodeCapacity;
            var monitorCapacityUsage = totalWeigthUsesByComputerConnections + totalWeightUsedByOutboundConnections;
            var capacityUsage = 0d;

            if (monitorCapacity > 0)
            {
                capacityUsage = (monitorCapacityUsage / monitorCapacity) * 100;
            }
            return Math.Round(capacityUsage, 2);
        }

        private void UpdateMonitorTotalWeightUsage()
        {
            try 
            {
                var weightInbound   = m_InformationSourceEngine.GetTotalWeightForInboundComputerConnections();
                var weightOutbound  = m_InformationSourceEngine.GetTotalWeightForOutboundConnections();
                m_MonitorRecordData.AddOrUpdateProperty("WeightUsageInbound",  weightInbound);
                m_MonitorRecordData.AddOrUpdateProperty("WeightUsageOutbound", weightOutbound);
            }
            catch(Exception ex)
            {
                mLog.ErrorFormat("MonitorMetrics failed to update TotalWeightUsage", ex);
            }
        }

        /// <summary>
        /// Starts at 100 and returns 0 unless the status is Running or Started. Proxy, login,
        /// advanced login, master, join, certificate and authentication key errors each take 100,
        /// and a configuration error takes 50. Memory, collection interval and queue size then take
        /// further deductions, with a floor of 0 after each step. Finally a monitor that is not
        /// aligned with the master, or that has no roles, scores 0. For example, no errors, 88%
        /// memory (60), a 150 s interval (30) and a queue of 1200 (50) give 100−60−30−50 = −40,
        /// which becomes 0.
        /// </summary>
        private int CalculateMonitorHealth(ZalriVioRecordData monitorStatsRecord)
        {
            int monitorHealth = 100;
            // The values are read back from the record written earlier in the same pass, so the
            // order of calls in UpdateMetrics matters.
            var status = (string)monitorStatsRecord.Properties["MonitorStatus"].Value;
            if (status != eMonitorStatus.Running.ToString() && status != eMonitorStatus.Started.ToString())
            {
                monitorHealth = 0;
                return monitorHealth;
            }
            // The errors buffer is read again here rather than reusing the text stored by
            // UpdateMonitorErrors.
            var monitorErrors = GetMonitorErrors();
            if ((monitorErrors & eMonitorErrors.HasProxyError) == eMonitorErrors.HasProxyError)
            {
                monitorHealth -= 100;
            }
            if ((monitorErrors & eMonitorErrors.HasConfigurationError) == eMonitorErrors.HasConfigurationError)
            {
                monitorHealth -= 50;
            }
            if ((monitorErrors & eMonitorErrors.HasLoginError) == eMonitorErrors.HasLoginError)
            {
                monitorHealth -= 100;
            }
            if ((monitorErrors & eMonitorErrors.HasAdvancedLoginModeError) == eMonitorErrors.HasAdvancedLoginModeError)
            {
                monitorHealth -= 100;
            }
            if((monitorErrors & eMonitorErrors.HasMasterError) == eMonitorErrors.HasMasterError)
            {
                monitorHealth -= 100;
            }
            if((monitorErrors & eMonitorErrors.HasJoinToClusterError) == eMonitorErrors.HasJoinToClusterError)
            {
                monitorHealth -= 100;
            }
            if((monitorErrors & eMonitorErrors.HasCertificateError) == eMonitorErrors.HasCertificateError)
            {
                monitorHealth -= 100;
            }
            if ((monitorErrors & eMonitorErrors.HasMonitorAuthenticationKey) == eMonitorErrors.HasMonitorAuthenticationKey)
            {
                monitorHealth -= 100;
            }

            if (monitorHealth <= 0)
                return 0;

            // Memory thresholds are exclusive and only the highest matching band applies: 92 falls
            // in the over-90 band, and 85 itself takes nothing.
            var memoryUsage = (int)monitorStatsRecord.Properties["MemoryUsage"].Value;
            if (memoryUsage > 97)
            {
                monitorHealth -= 80;
            }
            else if (memoryUsage > 90)
            {
                monitorHealth -= 70;
            }
            else if (memoryUsage > 85)
            {
                monitorHealth -= 60;
            }
            if (monitorHealth <= 0)
                return 0;

            var healthBasedOnDataCollectionInterval = CalculateMonitorHealthBasedOnDataCollectionInterval(monitorStatsRecord);
            monitorHealth -= healthBasedOnDataCollectionInterval;
            if (monitorHealth <= 0)
                return 0;

            var actionsQueueSize = (int)monitorStatsRecord.Properties["ActionsQueueSize"].Value;
            if (actionsQueueSize > 1000)
            {
                monitorHealth -= 50;
            }
            if (monitorHealth <= 0)
                return 0;


            var isAlignedWithMaster = (bool)monitorStatsRecord.Properties["IsAlignedWithMaster"].Value;
            if (!isAlignedWithMaster)
                return 0;

            if (monitorStatsRecord.Properties["MonitorRoles"].Value.ToString().IsNullOrEmpty())
                return 0;

            return monitorHealth;
        }

        /// <summary>
        /// Returns a deduction, not a health value. Over 300 s takes 50, between 120 and 300 takes
        /// 30, between 60 and 120 takes 10, and otherwise 0. For example, an average of 90 gives
        /// 10.
        /// </summary>
        private int CalculateMonitorHealthBasedOnDataCollectionInterval(ZalriVioRecordData monitorStatsRecord)
        {
            int health = 0;
            double averageDataCollectionInterval = (double)monitorStatsRecord.Properties["AverageDataCollectionInterval"].Value;
            if (averageDataCollectionInterval > 300)
            {
                return health + 50;
            }
            if (averageDataCollectionInterval > 120 && averageDataCollectionInterval < 300)
            {
                return health + 30;
            }
            if (averageDataCollectionInterval > 60 && averageDataCollectionInterval < 120)
            {
                return health + 10;
            }

            return health;
        }
        
        /// <summary>
        /// Proxy and certificate errors come from the buffer's summary info. The other flags are
        /// set when IsErrorTypeInBuffer finds buffered errors of the matching type.
        /// </summary>
        private eMonitorErrors GetMonitorErrors()
        {
            var statusInfo = m_SourcesLocator.MonitorErrorsBuffer.GetMonitorErrorsInfo();
            eMonitorErrors monitorErrors = eMonitorErrors.None;
            if (statusInfo.HasProxyError)
            {
                monitorErrors |= eMonitorErrors.HasProxyError;
            }
            if (statusInfo.HasCertificateError)
            {
                monitorErrors |= eMonitorErrors.HasCertificateError;
            }
            if (IsErrorTypeInBuffer(eErrorStatus.Configuration))
            {
                monitorErrors |= eMonitorErrors.HasConfigurationError;
            }
            if (IsErrorTypeInBuffer(eErrorStatus.Login))
            {
                monitorErrors |= eMonitorErrors.HasLoginError;
            }
            if (IsErrorTypeInBuffer(eErrorStatus.AdvancedMode))
            {
                monitorErrors |= eMonitorErrors.HasAdvancedLoginModeError;
            }
            if (IsErrorTypeInBuffer(eErrorStatus.Master))
            {
                monitorErrors |= eMonitorErrors.HasMasterError;
            }
            if (IsErrorTypeInBuffer(eErrorStatus.JoinToCluster))
            {
                monitorErrors |= eMonitorErrors.HasJoinToClusterError;
            }
            if (IsErrorTypeInBuffer(eErrorStatus.MakAuthFailure))
            {
                monitorErrors |= eMonitorErrors.HasMonitorAuthenticationKey;
            }
            if(IsErrorTypeInBuffer(eErrorStatus.ExportSchedule))
            {
                monitorErrors |= eMonitorErrors.HasExportScheduleError;
            }
            return monitorErrors;
        }

        /// <summary>
        /// MEMORYSTATUSEX.dwMemoryLoad is the Win32 percentage of physical memory in use, from 0 to
        /// 100. A failed call returns -1.
        /// </summary>
        private int GetMemoryLoad()
        {
            MEMORYSTATUSEX memoryStatus = new MEMORYSTATUSEX();
            if (!sxKernel32.GlobalMemoryStatusEx(memoryStatus))
            {
                return -1;
            }
            return (int)memoryStatus.dwMemoryLoad;
        }

        /// <summary>
        /// Appends each part followed by a space and trims the result, so the parts end up joined
        /// by single spaces. For example, "A," and "B" become "A, B". Any exception gives an empty
        /// string.
        /// </summary>
        private string BuildMonitorRoles(string[] rolesStr)
        {
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                for (int i = 0; i < rolesStr.Length; ++i)
                {
                    stringBuilder.Append($"{rolesStr[i]} ");
                }
                return stringBuilder.ToString().Trim();
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat("Failed to get monitor roles - {0}", ex.Message);
                return string.Empty;
            }
        }

        private void UpdateMonitorHardwareMetrics()
        {
            try
            {
                var cpus = wmiHelperFunctions.GetManagementObjectCollection("Win32_Processor");
                int cpuCores = 0;
                int maxClockSpeed = -1;
                // Clock speed keeps the highest value across processor objects, while cores are
                // summed. For example, two processors with 8 cores at 2400 and 2600 MHz give 16
                // cores and 2600. With no processor objects, the speed stays at -1 and the cores
                // at 0.
                foreach (ManagementObject cpu in cpus)
                {
                    int cpuClockSpeed = GetPropertyValue<int>(cpu, "MaxClockSpeed", 0);
                    int cpuNumberOfCores = GetPropertyValue<int>(cpu, "NumberOfCores", 0);
                    maxClockSpeed = cpuClockSpeed > maxClockSpeed ? cpuClockSpeed : maxClockSpeed;
                    cpuCores += cpuNumberOfCores;
                }

                m_MonitorRecordData.AddOrUpdateProperty("MonitorCPUSpeed", maxClockSpeed);
                m_MonitorRecordData.AddOrUpdateProperty("MonitorCPUCores", cpuCores);

                var computerSystems = wmiHelperFunctions.GetManagementObjectCollection("Win32_ComputerSystem");
                // Only the first computer system object is used. TotalPhysicalMemory is in bytes,
                // and dividing by 1048576 gives MB, so 17179869184 bytes are stored as 16384.
                foreach (ManagementObject computerSystem in computerSystems)
                {
                    var totalPhysicalMemoryMB = GetPropertyValue<ulong>(computerSystem, "TotalPhysicalMemory", 0) / 1048576.0;
                    totalPhysicalMemoryMB = Math.Round(totalPhysicalMemoryMB, 2);
                    m_MonitorRecordData.AddOrUpdateProperty("MonitorPhysicalMemory", totalPhysicalMemoryMB);
                    break;
                }
            }
            catch (Exception ex)
            {
                mLog.ErrorFormat($"Failed to update monitor hardware metrics - {ex}");
            }
        }

        /// <summary>
        /// Returns defaultValue whenever reading or converting the property throws, which includes
        /// a null value converted to a value type by Convert.ChangeType.
        /// </summary>
        private T GetPropertyValue<T>(ManagementObject managementObject , string propName , T defaultValue)
        {
            T propValue = default;
            try
            {
                propValue = (T)Convert.ChangeType(managementObject.Properties[propName].Value, typeof(T));
            }
            catch (Exception)
            {
                propValue = defaultValue;
            }

            return propValue;
        }

        /// <summary>
        /// The live record shared with the timer passes. Callers see the same object that is
        /// updated in place.
        /// </summary>
        public ZalriVioRecordData MonitorRecordData { get { return m_MonitorRecordData; } }

        /// <summary>
        /// A type counts only when the buffer holds at least one error of it. JoinToCluster errors
        /// also need the error provider's Cluster flag, so buffered join errors without that flag
        /// are ignored.
        /// </summary>
        private bool IsErrorTypeInBuffer(eErrorStatus errorType)
        {
            var errors = m_SourcesLocator.MonitorErrorsBuffer.GetErrorsByType(errorType);
            if (errors == null || errors.Count <= 0)
            {
                return false;
            }
            if(errorType == eErrorStatus.JoinToCluster)
            {
                if((m_ErrProvider.ErrorFlags & MonitorErrorFlags.Cluster) == MonitorErrorFlags.Cluster)
                {
                    return true;
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// The "Local Aggregation" database chosen in the constructor. The record is inserted into
        /// it once and updated in it on every pass.
        /// </summary>
        public IRecordsDB MonitorRecordsDB { get { return m_RecordsDB; } }
    }
}
