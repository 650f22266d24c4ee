/*
 * Brings up and tears down the global aggregation role on a cluster node. Unless settings disable
 * the role, activation builds a fresh leaf-folder stats cache and partial stats creator. It
 * registers a folder aggregation job every 5 seconds, and a license aggregation job every 30
 * seconds plus a license check-in job, with the task scheduler. It then exposes the aggregators
 * through two named node services. Deactivation closes those services, unregisters the jobs,
 * releases the aggregators and disposes the cache. Activation also calls it when it fails partway,
 * so it must cope with objects that were never created.
 */
using System;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.CustomFolderStats;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.FolderAggregation;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Services;
using License.WS.Shared.DataContracts;

namespace FolderTreeSync
{
	internal class GlobalAggregationRoleActivator : BaseRoleActivationHandler
	{
		private static readonly ILog Logger = LogManager.GetLogger("ClusterMonitor");

		/// <summary>
		/// At these intervals, folder aggregation runs six cycles for each license aggregation
		/// cycle (30 s / 5 s).
		/// </summary>
		private static readonly TimeSpan FolderAggregationCycleInterval = TimeSpan.FromSeconds(5.0);

		private static readonly TimeSpan LicenseAggregationCycleInterval = TimeSpan.FromSeconds(30.0);

		/// <summary>
		/// These job and aggregator properties are assigned by the two Activate helpers and set
		/// back to null by the matching Remove methods.
		/// </summary>
		private GlobalAggregationJob FolderAggregationJob { get; set; }

		private GlobalAggregationJob LicenseAggregationJob { get; set; }

		private GlobalFoldersAggregator FoldersAggregator { get; set; }

		private GlobalLicenseAggregator LicenseAggregator { get; set; }

		private CheckInDataCollector CheckInLicenseUsageJob { get; set; }

		private readonly ITaskScheduler _taskScheduler;

		private readonly MonitorCluster _monitorCluster;

		private readonly IRepositoryTree _repositoryTree;

		private readonly IIndependentSitesHelper _independentSitesHelper;

		private readonly IIndependentSitesClientManager _independentSitesClientManager;

		private readonly IAllowedFolderPathProvider _allowedFolderPathProvider;

		private readonly IGlobalAggregationStatsInspector _globalAggregationStatsInspector;

		private readonly IRolesActivationSettings _activationSettings;

		/// <summary>
		/// The cache and the partial stats creator are rebuilt on every activation; deactivation
		/// disposes the cache but keeps the reference.
		/// </summary>
		private IPartialFolderStatsCreator _partialFolderStatsCreator;

		private ILeafFoldersStatsCache _leafFoldersStatsCache;

		/// <summary>
		/// Every dependency except allowedFolderPathProvider is required and throws
		/// ArgumentNullException when null; the path provider is stored unchecked and passed as-is
		/// to PartialFolderStatsCreator.
		/// </summary>
		public GlobalAggregationRoleActivator(ITaskScheduler taskScheduler, MonitorCluster monitorCluster, IRepositoryTree repositoryTree, IIndependentSitesHelper independentSitesHelper, IIndependentSitesClientManager independentSitesClientManager, IAllowedFolderPathProvider allowedFolderPathProvider, IGlobalAggregationStatsInspector globalAggregationStatsInspector, IRolesActivationSettings activationSettings)
		{
			if (taskScheduler == null)
			{
				throw new ArgumentNullException("taskScheduler");
			}
			_taskScheduler = taskScheduler;
			_monitorCluster = monitorCluster ?? throw new ArgumentNullException("monitorCluster");
			_repositoryTree = repositoryTree ?? throw new ArgumentNullException("repositoryTree");
			_independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException("independentSitesHelper");
			_independentSitesClientManager = independentSitesClientManager ?? throw new ArgumentNullException("independentSitesClientManager");
			_allowedFolderPathProvider = allowedFolderPathProvider;
			_globalAggregationStatsInspector = globalAggregationStatsInspector ?? throw new ArgumentNullException("globalAggregationStatsInspector");
			_activationSettings = activationSettings ?? throw new ArgumentNullException("activationSettings");
		}

		public override eRoleStatus ActivateRole(Guid roleAssignmentId)
		{
			// When the role is declined, this returns before base activation runs or any cache,
			// job or service is created.
			if (_activationSettings.GlobalAggregatorIsDisabled())
			{
				Logger.Info("Global aggregation role is declined due to activation settings");
				return eRoleStatus.Declined;
			}
			Logger.Debug($"event_name=ActivatingGlobalAggregationRole role_assignment_id={roleAssignmentId}");
			// The cache must exist before the creator and the folder aggregator, because both
			// receive this same instance.
			_leafFoldersStatsCache = new LeafFolderStatsCache();
			_partialFolderStatsCreator = new PartialFolderStatsCreator(_monitorCluster, _leafFoldersStatsCache, _repositoryTree, _allowedFolderPathProvider);
			eRoleStatus result = base.ActivateRole(roleAssignmentId);
			try
			{
				// The inspector is activated before any job is registered, since each job's cycle
				// callback increments one of its counters.
				_globalAggregationStatsInspector.Activate();
				ActivateFolderAggregation(roleAssignmentId);
				ActivateLicenseAggregation(roleAssignmentId);
				Logger.Debug($"event_name=CreatingGlobalAggregationService role_assignment_id={roleAssignmentId}");
				// Service creation has to follow the two Activate calls because it takes
				// FoldersAggregator and LicenseAggregator, which are still null before them.
				IService service = _monitorCluster.LocalNode.CreateService<IGlobalAggregationService>(new GlobalAggregationService(ServiceDirector.GetService<IRecordDataSerializer>(), FoldersAggregator, LicenseAggregator, _independentSitesClientManager, _partialFolderStatsCreator), "GlobalAggregationService");
				IService service2 = _monitorCluster.LocalNode.CreateService<ITreeService>(new TreeService(new ClusterJsonTreeProvider()), "TreeService");
				Logger.Debug($"event_name=GlobalAggregationRoleActivated role_assignment_id={roleAssignmentId}");
				return eRoleStatus.Accepted;
			}
			catch (Exception ex)
			{
				Logger.Error($"event_name=ActivatingGlobalAggregationRoleFailed role_assignment_id={roleAssignmentId}", ex);
				// Deactivation undoes whatever was created so far, then the bare throw rethrows
				// the original exception with its stack trace.
				DeActivateRole(roleAssignmentId);
				throw;
			}
		}

		private void ActivateFolderAggregation(Guid roleAssignmentId)
		{
			Logger.Debug($"event_name=CreatingFolderAggregator role_assignment_id={roleAssignmentId}");
			FoldersAggregator = new GlobalFoldersAggregator(_monitorCluster, _repositoryTree, _independentSitesHelper, _independentSitesClientManager, _leafFoldersStatsCache);
			Logger.Debug($"event_name=CreatingFolderAggregationJob role_assignment_id={roleAssignmentId}");
			// The anonymous delegate is the per-cycle callback and counts completed folder
			// aggregation cycles.
			FolderAggregationJob = new GlobalAggregationJob(FoldersAggregator, FolderAggregationCycleInterval, delegate
			{
				_globalAggregationStatsInspector.IncrementFolderAggregationCycles();
			});
			Logger.Debug($"event_name=RegisterFolderAggregationJob role_assignment_id={roleAssignmentId}");
			_taskScheduler.RegisterRepetetiveJob(FolderAggregationJob);
		}

		private void ActivateLicenseAggregation(Guid roleAssignmentId)
		{
			// The ISystem service is cast to paConsoleEngine to reach its license info; a
			// different implementation causes an InvalidCastException, which ActivateRole's catch
			// handles.
			LicenseInfo licenseInfo = ((paConsoleEngine)ServiceDirector.GetService<ISystem>()).RestrictionsManager.LicenseInfo;
			// One LicenseUsageData instance, fed from the "Local Aggregation" and "Central
			// Aggregation" catalog entries, is shared by the license aggregator and the check-in
			// job.
			LicenseUsageData cachedLicenseData = new LicenseUsageData(new LicenseUsageStatsDataCollector(_monitorCluster.DBCatalog["Local Aggregation"], _monitorCluster.DBCatalog["Central Aggregation"], licenseInfo));
			Logger.Debug($"event_name=CreatingLicenseAggregator role_assignment_id={roleAssignmentId}");
			LicenseAggregator = new GlobalLicenseAggregator(cachedLicenseData, _independentSitesHelper, _independentSitesClientManager);
			Logger.Debug($"event_name=CreatingLicenseAggregationJob role_assignment_id={roleAssignmentId}");
			LicenseAggregationJob = new GlobalAggregationJob(LicenseAggregator, LicenseAggregationCycleInterval, delegate
			{
				_globalAggregationStatsInspector.IncrementLicenseAggregationCycles();
			});
			CheckInLicenseUsageJob = new CheckInDataCollector(_monitorCluster.Controller, ServiceDirector.GetService<IZalriVioSessionProvider>(), cachedLicenseData);
			Logger.Debug($"event_name=RegisterLicenseAggregationJob role_assignment_id={roleAssignmentId}");
			_taskScheduler.RegisterRepetetiveJob(LicenseAggregationJob);
			Logger.Debug($"event_name=RegisterCheckInLicenseUsageJob role_assignment_id={roleAssignmentId}");
			_taskScheduler.RegisterRepetetiveJob(CheckInLicenseUsageJob);
		}

		public override eRoleStatus DeActivateRole(Guid roleAssignmentId)
		{
			Logger.Debug($"event_name=DeactivatingGlobalAggregationRole role_assignment_id={roleAssignmentId}");
			// Base deactivation runs first, and this method always reports Removed.
			eRoleStatus result = base.DeActivateRole(roleAssignmentId);
			Logger.Debug($"event_name=ClosingGlobalAggregationService role_assignment_id={roleAssignmentId}");
			// Services are closed before the jobs and aggregators are torn down, because the
			// aggregation service holds references to those aggregators.
			CloseServices();
			RemoveFolderAggregationJob(roleAssignmentId);
			RemoveLicenseAggregationJob(roleAssignmentId);
			_globalAggregationStatsInspector.Deactivate();
			_leafFoldersStatsCache?.Dispose();
			Logger.Debug($"event_name=GlobalAggregationRoleDeactivated role_assignment_id={roleAssignmentId}");
			return eRoleStatus.Removed;
		}

		public void RemoveFolderAggregationJob(Guid roleAssignmentId)
		{
			Logger.Debug($"event_name=RemovingFolderAggregationJob role_assignment_id={roleAssignmentId}");
			bool removed = _taskScheduler.Remove(FolderAggregationJob);
			FolderAggregationJob = null;
			Logger.Debug($"event_name=DisposingFoldersAggregator role_assignment_id={roleAssignmentId}");
			// The null-conditional dispose covers an aggregator that was never built, and clearing
			// the property keeps a second deactivation from disposing it again.
			FoldersAggregator?.Dispose();
			FoldersAggregator = null;
		}

		public void RemoveLicenseAggregationJob(Guid roleAssignmentId)
		{
			Logger.Debug($"event_name=RemovingLicenseAggregationJob role_assignment_id={roleAssignmentId}");
			bool removed = _taskScheduler.Remove(LicenseAggregationJob);
			LicenseAggregationJob?.Dispose();
			LicenseAggregationJob = null;
			Logger.Debug($"event_name=RemovingCheckInLicenseUsageJob role_assignment_id={roleAssignmentId}");
			// The check-in job is unregistered and disposed separately, because it was registered
			// as its own repetitive job.
			bool removed2 = _taskScheduler.Remove(CheckInLicenseUsageJob);
			CheckInLicenseUsageJob?.Dispose();
			CheckInLicenseUsageJob = null;
			LicenseAggregator = null;
		}

		private void CloseServices()
		{
			CloseService("GlobalAggregationService");
			CloseService("TreeService");
		}

		/// <summary>
		/// Only services the node can find are closed, so deactivation after a failure that came
		/// before service creation skips them.
		/// </summary>
		private void CloseService(string serviceName)
		{
			if (_monitorCluster.LocalNode.FindService(serviceName) != null)
			{
				bool closed = _monitorCluster.LocalNode.CloseService(serviceName);
			}
		}
	}
}
