/*
 * Brings up and tears down the global aggregation role on this node. ActivateRole builds a fresh
 * leaf folder stats cache and partial folder stats creator, starts the stats inspector, and
 * registers a folder aggregation job and two license jobs with the task scheduler. Only after that
 * does it expose GlobalAggregationService and TreeService on the local cluster node.
 * DeActivateRole undoes these steps in reverse, closing the services before stopping the jobs, and
 * it also runs when activation throws partway. The private properties are plain wrappers over the
 * fields they name: activation sets them and deactivation clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Castle.Windsor;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Engine;
using log4net;
using GlobalAggregationService = FolderTreeSync.GlobalAggregationService;
using IRecordDataSerializer = FolderTreeSync.IRecordDataSerializer;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.CustomFolderStats;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.FolderAggregation;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LicenseAggregation;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.InfrastructureAlerts.Communications;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.Web.Verticalization;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.Web.ZeroTrust;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.ReVerification.ReportingPolicy;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    internal class GlobalAggregationRoleActivationHandler : BaseRoleActivationHandler
    {
        private static readonly ILog s_logger = LogManager.GetLogger("ClusterMonitor");

        private readonly ITaskScheduler _taskScheduler;
        private readonly MonitorCluster _monitorCluster;
        private readonly IRepositoryTree _repositoryTree;
        private readonly IIndependentSitesHelper _independentSitesHelper;
        private readonly IIndependentSitesClientManager _independentSitesClientManager;
        private readonly IAllowedFolderPathProvider _allowedFolderPathProvider;
        private readonly IGlobalAggregationStatsInspector _globalAggregationStatsInspector;
        private readonly global::ZalriVio.ClusterMonitor.IRolesActivationSettings _activationSettings;
        /// <summary>
        /// Recreated on every ActivateRole and handed to GlobalAggregationService, which gets it
        /// together with the two aggregators.
        /// </summary>
        private IPartialFolderStatsCreator _partialFolderStatsCreator;
        /// <summary>
        /// One cache instance per activation is shared by PartialFolderStatsCreator and
        /// GlobalFoldersAggregator, so both work on the same leaf stats. DeActivateRole disposes
        /// it.
        /// </summary>
        private ILeafFoldersStatsCache _leafFolderStatsCache;
        private GlobalAggregationJob _folderAggregationJob;
        private GlobalAggregationJob _licenseAggregationJob;
        private GlobalFoldersAggregator _foldersAggregator;
        private GlobalLicenseAggregator _licenseAggregator;
        private CheckInDataCollector _checkInLicenseUsageJob;
        /// <summary>
        /// Period of the folder aggregation job. License aggregation runs on the slower 30-second
        /// LicenseAggregationInterval below.
        /// </summary>
        private static readonly TimeSpan AggregationInterval = TimeSpan.FromSeconds(5);
        private static readonly TimeSpan LicenseAggregationInterval = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Every dependency except allowedFolderPathProvider is null-checked and throws
        /// ArgumentNullException. allowedFolderPathProvider is stored as given and is only passed
        /// on to PartialFolderStatsCreator.
        /// </summary>
        public GlobalAggregationRoleActivationHandler(ITaskScheduler taskScheduler, MonitorCluster monitorCluster,
            IRepositoryTree repositoryTree, IIndependentSitesHelper independentSitesHelper,
            IIndependentSitesClientManager independentSitesClientManager,
            IAllowedFolderPathProvider allowedFolderPathProvider,
            IGlobalAggregationStatsInspector globalAggregationStatsInspector,
            global::ZalriVio.ClusterMonitor.IRolesActivationSettings activationSettings)
        {
            _taskScheduler = taskScheduler ?? throw new ArgumentNullException(nameof(taskScheduler));
            _monitorCluster = monitorCluster ?? throw new ArgumentNullException(nameof(monitorCluster));
            _repositoryTree = repositoryTree ?? throw new ArgumentNullException(nameof(repositoryTree));
            _independentSitesHelper =
                independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
            _independentSitesClientManager = independentSitesClientManager ??
                                             throw new ArgumentNullException(nameof(independentSitesClientManager));
            _allowedFolderPathProvider = allowedFolderPathProvider;
            _globalAggregationStatsInspector = globalAggregationStatsInspector ??
                                               throw new ArgumentNullException(nameof(globalAggregationStatsInspector));
            _activationSettings = activationSettings ?? throw new ArgumentNullException(nameof(activationSettings));
        }

        private GlobalAggregationJob FolderAggregationJob
        {
            get { return _folderAggregationJob; }
            set { _folderAggregationJob = value; }
        }

        private GlobalAggregationJob LicenseAggregationJob
        {
            get { return _licenseAggregationJob; }
            set { _licenseAggregationJob = value; }
        }

        private GlobalFoldersAggregator FoldersAggregator
        {
            get { return _foldersAggregator; }
            set { _foldersAggregator = value; }
        }

        private GlobalLicenseAggregator LicenseAggregator
        {
            get { return _licenseAggregator; }
            set { _licenseAggregator = value; }
        }

        private CheckInDataCollector CheckInLicenseUsageJob
        {
            get { return _checkInLicenseUsageJob; }
            set { _checkInLicenseUsageJob = value; }
        }

        /// <summary>
        /// Returns Declined without creating anything when the activation settings disable the
        /// aggregator. Otherwise it returns Accepted once every step has succeeded, or runs
        /// DeActivateRole and rethrows the original exception.
        /// </summary>
        public override eRoleStatus ActivateRole(Guid roleAssignmentId)
        {
            if (_activationSettings.GlobalAggregatorIsDisabled())
            {
                s_logger.Info("Global aggregation role is declined due to activation settings");
                return eRoleStatus.Declined;
            }

            s_logger.Debug($"event_name=ActivatingGlobalAggregationRole role_assignment_id={roleAssignmentId}");
            // A new cache and creator are built on each activation, so nothing from an earlier
            // activation, whose cache was disposed, is reused.
            _leafFolderStatsCache = new LeafFolderStatsCache();
            _partialFolderStatsCreator = new PartialFolderStatsCreator(_monitorCluster, _leafFolderStatsCache,
                _repositoryTree, _allowedFolderPathProvider);
            base.ActivateRole(roleAssignmentId);
            try
            {
                // First start aggregating stats, we want to be ready to get the stats from the
                // local sites and then activate the service which will allow the local sites to
                // connect to the aggregating site.
                _globalAggregationStatsInspector.Activate();
                // Both aggregators must exist before CreateAggregationService, which passes
                // FoldersAggregator and LicenseAggregator into the new GlobalAggregationService.
                StartFolderAggregationJob(roleAssignmentId);
                StartLicenseAggregationJob(roleAssignmentId);
                s_logger.Debug($"event_name=CreatingGlobalAggregationService role_assignment_id={roleAssignmentId}");
                CreateAggregationService();
                s_logger.Debug($"event_name=GlobalAggregationRoleActivated role_assignment_id={roleAssignmentId}");
                return eRoleStatus.Accepted;
            }
            catch (Exception ex)
            {
                s_logger.Error($"event_name=ActivatingGlobalAggregationRoleFailed role_assignment_id={roleAssignmentId}",
                    ex);
                // Cleans up whatever was started before the failure. CloseServiceIfExists copes
                // with services that were never created, and the bare throw keeps the original
                // stack trace for the caller.
                DeActivateRole(roleAssignmentId);
                throw;
            }
        }

        private void StartFolderAggregationJob(Guid roleAssignmentId)
        {
            s_logger.Debug($"event_name=CreatingFolderAggregator role_assignment_id={roleAssignmentId}");
            // The aggregator gets the same leaf stats cache that PartialFolderStatsCreator was
            // given in ActivateRole.
            FoldersAggregator = new GlobalFoldersAggregator(_monitorCluster, _repositoryTree, _independentSitesHelper,
                _independentSitesClientManager, _leafFolderStatsCache);

            s_logger.Debug($"event_name=CreatingFolderAggregationJob role_assignment_id={roleAssignmentId}");
            // Wraps the aggregator in a repeating job with a 5-second period.
            // OnIncrementFolderAggregationCycles is the callback the job is given for counting
            // cycles in the stats inspector.
            FolderAggregationJob =
                new GlobalAggregationJob(FoldersAggregator, AggregationInterval, OnIncrementFolderAggregationCycles);
            s_logger.Debug($"event_name=RegisterFolderAggregationJob role_assignment_id={roleAssignmentId}");
            _taskScheduler.RegisterRepetetiveJob(FolderAggregationJob);
        }

        private void StartLicenseAggregationJob(Guid roleAssignmentId)
        {
            // Reads license info from the ISystem service. The cast throws InvalidCastException if
            // the registered ISystem is not a paConsoleEngine.
            var licenseInfo = ((CalnoRix.ZalriVio.Client.paConsoleEngine)CalnoRix.Services.ServiceDirector.GetService<CalnoRix.ZalriVio.Client.ISystem>()).RestrictionsManager.LicenseInfo;
            // One LicenseUsageService, reading the "Local Aggregation" and "Central Aggregation"
            // catalog databases, is shared by the license aggregator and the check-in collector
            // built below.
            var licenseUsageStatsDataCollector = new LicenseUsageService(new LicenseUsageStatsDataCollector(
                _monitorCluster.DBCatalog["Local Aggregation"],
                _monitorCluster.DBCatalog["Central Aggregation"], licenseInfo));
            s_logger.Debug($"event_name=CreatingLicenseAggregator role_assignment_id={roleAssignmentId}");

            LicenseAggregator = new GlobalLicenseAggregator(licenseUsageStatsDataCollector,
                _independentSitesHelper,
                _independentSitesClientManager);
            s_logger.Debug($"event_name=CreatingLicenseAggregationJob role_assignment_id={roleAssignmentId}");
            LicenseAggregationJob =
                new GlobalAggregationJob(LicenseAggregator, LicenseAggregationInterval,
                    OnIncrementLicenseAggregationCycles);
            // The check-in collector gets the cluster controller and the session provider from
            // ServiceDirector. Unlike the two aggregation jobs, it is given no interval here.
            CheckInLicenseUsageJob = new CheckInDataCollector(_monitorCluster.Controller,
                CalnoRix.Services.ServiceDirector.GetService<CalnoRix.ZalriVio.SessionProviders.IZalriVioSessionProvider>(),
                licenseUsageStatsDataCollector);
            s_logger.Debug($"event_name=RegisterLicenseAggregationJob role_assignment_id={roleAssignmentId}");
            _taskScheduler.RegisterRepetetiveJob(LicenseAggregationJob);
            s_logger.Debug($"event_name=RegisterCheckInLicenseUsageJob role_assignment_id={roleAssignmentId}");
            _taskScheduler.RegisterRepetetiveJob(CheckInLicenseUsageJob);
        }

        /// <summary>
        /// Returns Removed whenever it does not throw. It is also run from ActivateRole's catch
        /// block, where only some of the activation steps may have run.
        /// </summary>
        public override eRoleStatus DeActivateRole(Guid roleAssignmentId)
        {
            s_logger.Debug($"event_name=DeactivatingGlobalAggregationRole role_assignment_id={roleAssignmentId}");
            base.DeActivateRole(roleAssignmentId);
            // Stop the service which will disable recieving data from the local sites and only then
            // stop aggregating the stats.
            s_logger.Debug($"event_name=ClosingGlobalAggregationService role_assignment_id={roleAssignmentId}");
            CloseAggregationService();
            StopFolderAggregationJob(roleAssignmentId);
            StoplicenseAggregationJob(roleAssignmentId);
            _globalAggregationStatsInspector.Deactivate();
            // Null-conditional because the cache is only assigned once ActivateRole has passed the
            // declined check.
            _leafFolderStatsCache?.Dispose();
            s_logger.Debug($"event_name=GlobalAggregationRoleDeactivated role_assignment_id={roleAssignmentId}");

            return eRoleStatus.Removed;
        }

        /// <summary>
        /// The job is removed from the scheduler before its aggregator is disposed, so the
        /// scheduler stops running it before the aggregator it calls goes away. Both properties are
        /// cleared so the next activation starts with new instances.
        /// </summary>
        public void StopFolderAggregationJob(Guid roleAssignmentId)
        {
            s_logger.Debug($"event_name=RemovingFolderAggregationJob role_assignment_id={roleAssignmentId}");
            _taskScheduler.Remove(FolderAggregationJob);
            FolderAggregationJob = null;
            s_logger.Debug($"event_name=DisposingFoldersAggregator role_assignment_id={roleAssignmentId}");
            FoldersAggregator.Dispose();
            FoldersAggregator = null;
        }


        /// <summary>
        /// Removes and disposes both the license aggregation job and the check-in job, then clears
        /// all three license properties so a later activation rebuilds them.
        /// </summary>
        public void StoplicenseAggregationJob(Guid roleAssignmentId)
        {
            s_logger.Debug($"event_name=RemovingLicenseAggregationJob role_assignment_id={roleAssignmentId}");
            _taskScheduler.Remove(LicenseAggregationJob);
            LicenseAggregationJob.Dispose();
            LicenseAggregationJob = null;
            s_logger.Debug($"event_name=RemovingCheckInLicenseUsageJob role_assignment_id={roleAssignmentId}");
            _taskScheduler.Remove(CheckInLicenseUsageJob);
            CheckInLicenseUsageJob.Dispose();
            CheckInLicenseUsageJob = null;
            LicenseAggregator = null;
        }

        /// <summary>
        /// Needs both aggregators and the partial folder stats creator to be set, which
        /// ActivateRole ensures by calling the start methods first. The service names used here are
        /// the ones CloseAggregationService looks up.
        /// </summary>
        private void CreateAggregationService()
        {
            // Register as Service API.
            _monitorCluster.LocalNode.CreateService<IGlobalAggregationService>(
                new GlobalAggregationService(CalnoRix.Services.ServiceDirector.GetService<IRecordDataSerializer>(),
                    FoldersAggregator, LicenseAggregator, _independentSitesClientManager, _partialFolderStatsCreator),
                "GlobalAggregationService"
            );

            // Register as Service API.
            _monitorCluster.LocalNode.CreateService<ITreeService>(
                new TreeService(new ClusterJsonTreeProvider()),
                "TreeService"
            );
        }

        private void CloseAggregationService()
        {
            CloseServiceIfExists("GlobalAggregationService");
            CloseServiceIfExists("TreeService");
        }

        /// <summary>
        /// Looks the service up by name first, so closing is skipped for a service that was never
        /// created, for example after an activation that failed before CreateAggregationService.
        /// </summary>
        private void CloseServiceIfExists(string serviceName)
        {
            if (_monitorCluster.LocalNode.FindService(serviceName) != null)
            {
                _monitorCluster.LocalNode.CloseService(serviceName);
            }
        }

        /// <summary>
        /// Passed to the folder GlobalAggregationJob as its cycle callback, so the inspector's
        /// folder cycle counter moves only when that job invokes it.
        /// </summary>
        private void OnIncrementFolderAggregationCycles()
        {
            _globalAggregationStatsInspector.IncrementFolderAggregationCycles();
        }

        /// <summary>
        /// Counterpart for the license job, advancing the inspector's license cycle counter.
        /// </summary>
        private void OnIncrementLicenseAggregationCycles()
        {
            _globalAggregationStatsInspector.IncrementLicenseAggregationCycles();
        }
    }
}
