/*
 * Activates and deactivates the license aggregation role on a cluster node. On activation it
 * builds a license usage aggregation job, a check-in data collector and a submit-aggregation job
 * from services looked up in ServiceDirector. It publishes the usage job as ILicenseUsageData and
 * schedules it together with one of the other two jobs, chosen by whether independent-site mode is
 * on. While the role is active, a handler on the mode-change event swaps the collector and the
 * submit job. Deactivation unsubscribes, stops and removes the jobs and deactivates the stats
 * inspector, using the fields that activation set.
 */
using System;
using System.Collections.Generic;
using log4net;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using FolderTreeSync;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.Services;



namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class LicenseAggregationActivationHandler : BaseRoleActivationHandler
    {
        public const eRole role = eRole.LicenseAggregation;

        private MonitorCluster m_cluster;

        readonly IIndependentSitesHelper m_independentSitesHelper;
        private readonly ILocalAggregationStatsInspector m_localAggregationStatsInspector;
        private LicenseUsageAggregationJob m_licenseUsageData;
        private CheckInDataCollector m_checkInDataCollector;
        /// <summary>
        /// Set during activation: true when the license has at least one named user unit, so 0
        /// units gives false and 5 gives true.
        /// </summary>
        private bool m_namedUserFeatureOn;
        private static ILog Log = LogManager.GetLogger("ClusterMonitor");
        /// <summary>
        /// Both helpers are required and a null throws ArgumentNullException; the cluster argument
        /// is stored without a check.
        /// </summary>
        public LicenseAggregationActivationHandler(MonitorCluster cluster,
            IIndependentSitesHelper independentSitesHelper, ILocalAggregationStatsInspector localAggregationStatsInspector)
        {
            m_cluster = cluster;
            m_independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
            m_localAggregationStatsInspector =
                localAggregationStatsInspector ?? throw new ArgumentNullException(nameof(localAggregationStatsInspector));
        }

        /// <summary>
        /// Created on every activation, but it is only scheduled while independent-site mode is on.
        /// </summary>
        private SubmitAggregationDataJob SubmitLicenseAggregationDataJob  { get; set; }

        /// <summary>
        /// Runs the base activation first, then activates the stats inspector before the jobs that
        /// receive it are built and scheduled. It returns Accepted unconditionally.
        /// </summary>
        public override eRoleStatus ActivateRole(Guid roleAssignmentId)
        {
            base.ActivateRole(roleAssignmentId);
            Log.Info("Activating License aggregation role");
            m_localAggregationStatsInspector.Activate();
            ActivateLicenseCollectionRole();
            return eRoleStatus.Accepted;
        }

        private void ActivateLicenseCollectionRole()
        {
            IClusterController clusterController = ServiceDirector.GetService<IClusterController>();
            // The cast assumes the registered ISystem is a paConsoleEngine, because
            // RestrictionsManager and TaskScheduler are read from that type; any other
            // implementation raises InvalidCastException here.
            paConsoleEngine sys = (paConsoleEngine)ServiceDirector.GetService<ISystem>();
            License.WS.Shared.DataContracts.LicenseInfo licenseInfo = sys.RestrictionsManager.LicenseInfo;
            // Subscribed on activation and unsubscribed in DeActivateRole, so mode changes only
            // reschedule jobs while the role is active.
            m_independentSitesHelper.IsIndependentSiteModeChanging += OnIsIndependentSiteModeChanging;
            AggregationDataSource aggregationDataSource = ServiceDirector.GetService<AggregationDataSource>();
            m_licenseUsageData = new LicenseUsageAggregationJob(clusterController, licenseInfo, 
                m_independentSitesHelper, aggregationDataSource, m_localAggregationStatsInspector);
            m_namedUserFeatureOn = licenseInfo.NamedUserUnits > 0;
            SubmitLicenseAggregationDataJob = new SubmitAggregationDataJob(ServiceDirector.GetService<AggregationDataSource>(),
                m_independentSitesHelper,
                ServiceDirector.GetService<AgentStatsProvider>()
            );
            // Registered before the collector is built, so the ILicenseUsageData lookup passed to
            // the collector resolves after this usage job is published.
            ServiceDirector.SetService<ILicenseUsageData>(m_licenseUsageData);
            
            m_checkInDataCollector = new CheckInDataCollector(
                ServiceDirector.GetService<IClusterController>(), 
                ServiceDirector.GetService<IZalriVioSessionProvider>(), 
                ServiceDirector.GetService<ILicenseUsageData>()
                );
            // Only one of the check-in collector and the submit job is scheduled at a time, and
            // OnIsIndependentSiteModeChanging keeps that choice in step when the mode changes
            // later.
            if (!m_independentSitesHelper.IsIndependentSiteMode) //only in for all but independet site - the rest gets report sent via L-S flow
            {
                sys.TaskScheduler.RegisterRepetetiveJob(m_checkInDataCollector);
            }
            else
            {
                sys.TaskScheduler.RegisterRepetetiveJob(SubmitLicenseAggregationDataJob);
            }
            // The usage aggregation job is scheduled in both modes.
            sys.TaskScheduler.RegisterRepetetiveJob(m_licenseUsageData);
        }

        /// <summary>
        /// Stops and removes the usage job, the collector and the submit job whether or not each
        /// was scheduled, then deactivates the inspector. It returns Removed regardless of the
        /// status the base call produced.
        /// </summary>
        public override eRoleStatus DeActivateRole(Guid roleAssignmentId)
        {
            eRoleStatus status = base.DeActivateRole(roleAssignmentId);
            m_independentSitesHelper.IsIndependentSiteModeChanging -= OnIsIndependentSiteModeChanging;
            m_licenseUsageData.Stop();
            m_checkInDataCollector.Stop();
            ISystem sys = ServiceDirector.GetService<ISystem>();
            sys.TaskScheduler.Remove(m_licenseUsageData);
            sys.TaskScheduler.Remove(m_checkInDataCollector);
            var removed = sys.TaskScheduler.Remove(SubmitLicenseAggregationDataJob);
            m_localAggregationStatsInspector.Deactivate();
            return eRoleStatus.Removed;
        }

        /// <summary>
        /// Turning the mode on removes the collector and then schedules the submit job. Turning it
        /// off schedules the collector and then removes the submit job, so the scheduled jobs match
        /// what ActivateLicenseCollectionRole would pick for the new mode.
        /// </summary>
        private void OnIsIndependentSiteModeChanging(object sender, IsIndependentSiteModeChangedEventArgs args)
        {
            ISystem sys = ServiceDirector.GetService<ISystem>();
            Log.Info($"event_name=ReactivateCheckInDataCollectorOnIndependentSiteModeChanging IsInIndependentSiteMode={args.NewIsIndependentSiteMode}");
            if (args.NewIsIndependentSiteMode)
            {
                Log.Warn($"event_name=RemovingCheckInJobDueToIndependentSiteOn");
                var removed = sys.TaskScheduler.Remove(m_checkInDataCollector);
                sys.TaskScheduler.RegisterRepetetiveJob(SubmitLicenseAggregationDataJob);
            }
            else
            {
                Log.Info($"event_name=RunningCheckInJobDueToIndependentSiteOff");
                sys.TaskScheduler.RegisterRepetetiveJob(m_checkInDataCollector);
                sys.TaskScheduler.Remove(SubmitLicenseAggregationDataJob);
            }
        }
    }
}
