/*
 * Runs the folder aggregation role on this node. Unless settings disable it, activation creates a
 * fresh leaf folder stats cache and activates the stats inspector. It then registers a folder data
 * collector and an aggregation submit job with the engine's task scheduler, publishes the
 * RepositoryTreeHandler and FolderAggregationService services on the local node, and adds a client
 * metrics stat. The same cache instance is given to both the collector and the aggregation
 * service. Deactivation undoes each step behind null or FindService checks, so it can also clean
 * up after an activation that failed partway.
 */
using System;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.JobProcessor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;
using log4net;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
	public class FolderAggregationActivationHandler : BaseRoleActivationHandler
	{
		/// <summary>
		/// Only the stats inspector and the activation settings are checked for null; the other
		/// arguments are stored as given.
		/// </summary>
		public FolderAggregationActivationHandler(MonitorCluster cluster, IRepositoryTree repositoryTree, IAllowedFolderPathProvider allowedFoldersProvider, ILocalAggregationStatsInspector localAggregationStatsInspector, IRolesActivationSettings activationSettings)
		{
			this.monitorCluster = cluster;
			this.repositoryTree = repositoryTree;
			this.allowedFoldersProvider = allowedFoldersProvider;
			if (localAggregationStatsInspector == null)
			{
				throw new ArgumentNullException("localAggregationStatsInspector");
			}
			this.localAggregationStatsInspector = localAggregationStatsInspector;
			this.activationSettings = (activationSettings ?? throw new ArgumentNullException("activationSettings"));
		}

		private SubmitAggregationDataJob SubmitAggregationDataJob
		{
			get
			{
				return this.submitAggregationDataJob;
			}
			set
			{
				this.submitAggregationDataJob = value;
			}
		}

		public override eRoleStatus ActivateRole(Guid roleAssignmentId)
		{
			// A declined role returns before the base call, so IsActive is unchanged and nothing
			// is created or registered.
			if (this.activationSettings.FolderAggregatorIsDisabled())
			{
				this.log.Info("Folder aggregation role is declined due to activation settings");
				return eRoleStatus.Declined;
			}
			// A new cache is made on every activation, so data from an earlier activation is not
			// reused.
			this.leafFolderStatsCache = new LeafFolderStatsCache();
			base.ActivateRole(roleAssignmentId);
			this.log.Info("Activating Folder aggregation role");
			// If any step throws, DeActivateRole removes whatever was already set up and the
			// exception is rethrown, so the caller gets the exception instead of a status.
			try
			{
				this.localAggregationStatsInspector.Activate();
				this.RegisterAggregationJobsAndSetAccessors();
				this.CreateFolderAggregationService();
				return eRoleStatus.Accepted;
			}
			catch
			{
				this.DeActivateRole(roleAssignmentId);
				throw;
			}
		}

		private void CreateFolderAggregationService()
		{
			// This service uses the repository tree given to the constructor, while the jobs and
			// the tree handler use the one taken from the engine's providers.
			this.monitorCluster.LocalNode.CreateService<IFoldersAggregationService>(new FoldersAggregationService(new PartialFolderStatsCreator(this.monitorCluster, this.leafFolderStatsCache, this.repositoryTree, this.allowedFoldersProvider)), "FolderAggregationService");
		}

		private void CreateRepositoryTreeHandlerService(IRepositoryTree repositoryTree)
		{
			this.repositoryTreeHandler = new RepositoryTreeHandler(repositoryTree);
			IService service = this.monitorCluster.LocalNode.CreateService<IRepositoryTreeHandler>(this.repositoryTreeHandler, "RepositoryTreeHandler");
		}

		private void RegisterStatistics(IRepositoryTree repositoryTree)
		{
			ModelBuilder<ClientMetricsState> modelBuilder = new ModelBuilder<ClientMetricsState>();
			// The lambda rereads the root folder's error count each time the stat is sampled
			// instead of capturing one value.
			this.clientMetricsStateStat = modelBuilder.Module("clientMetricsState").AppendKeyValue<float>("cmErrors", (ClientMetricsState m) => this.GetClientSessionsErrorCount(repositoryTree)).BuildStatModel();
			IStatsController service = ServiceDirector.TryGetService<IStatsController>(null);
			// With no stats controller the built model is still kept in the field, so
			// DeActivateRole can still disable it.
			if (service == null)
			{
				return;
			}
			service.AddStat(this.clientMetricsStateStat);
		}

		private float GetClientSessionsErrorCount(IRepositoryTree repositoryTree)
		{
			float errorCount = 0f;
			paFolderRecord rootFolder = repositoryTree.GetRootFolder();
			// A missing root folder, a missing property or a property that is not PerfData all
			// lead to 0.
			PerfData perfData = ((rootFolder != null) ? rootFolder.GetPropertyData("ClientSessionsErrorCount") : null) as PerfData;
			if (perfData != null && perfData.LastValue != null)
			{
				errorCount = perfData.LastValue.Value;
			}
			return errorCount;
		}

		private void RegisterAggregationJobsAndSetAccessors()
		{
			// The cast needs the registered ISystem to be a paConsoleEngine; any other type throws
			// InvalidCastException, which ActivateRole's catch handles.
			paConsoleEngine service = (paConsoleEngine)ServiceDirector.GetService<ISystem>();
			IClusterController service2 = ServiceDirector.GetService<IClusterController>();
			IRepositoryTree service3 = service.GetProvider<IRepositoryTree>();
			IIndependentSitesHelper service4 = service.GetProvider<IIndependentSitesHelper>();
			// The collector gets the cache created in ActivateRole, so this method must run after
			// that cache exists.
			this.foldersDataCollector = new FoldersDataCollector(service2, service3, service4, this.leafFolderStatsCache, this.localAggregationStatsInspector);
			service.TaskScheduler.RegisterRepetetiveJob(this.foldersDataCollector);
			this.SubmitAggregationDataJob = new SubmitAggregationDataJob(ServiceDirector.GetService<IAggregationDataStore>(), service4, ServiceDirector.GetService<IAggregationConfig>());
			service.TaskScheduler.RegisterRepetetiveJob(this.SubmitAggregationDataJob);
			this.CreateRepositoryTreeHandlerService(service3);
			this.RegisterStatistics(service3);
		}

		public override eRoleStatus DeActivateRole(Guid roleAssignmentId)
		{
			// The base call runs first, so the role is marked inactive even if a later cleanup
			// step throws.
			eRoleStatus baseStatus = base.DeActivateRole(roleAssignmentId);
			paConsoleEngine engine = (paConsoleEngine)ServiceDirector.GetService<ISystem>();
			if (this.foldersDataCollector != null)
			{
				bool result = engine.TaskScheduler.Remove(this.foldersDataCollector);
				// The field is cleared after removal so a second deactivation does not try to
				// remove the job again.
				this.foldersDataCollector = null;
			}
			if (this.SubmitAggregationDataJob != null)
			{
				engine.TaskScheduler.Remove(this.SubmitAggregationDataJob);
				this.SubmitAggregationDataJob = null;
			}
			if (this.clientMetricsStateStat != null)
			{
				IStatsController service = ServiceDirector.TryGetService<IStatsController>(null);
				if (service != null)
				{
					service.RemoveStat(this.clientMetricsStateStat);
				}
				this.clientMetricsStateStat.Enable = false;
			}
			// The service is only closed if it is present, which covers activations that failed
			// before it was created.
			if (this.monitorCluster.LocalNode.FindService("RepositoryTreeHandler") != null)
			{
				bool result2 = this.monitorCluster.LocalNode.CloseService("RepositoryTreeHandler");
			}
			if (this.monitorCluster.LocalNode.FindService("FolderAggregationService") != null)
			{
				this.monitorCluster.LocalNode.CloseService("FolderAggregationService");
			}
			this.localAggregationStatsInspector.Deactivate();
			// The null-conditional covers a handler that was deactivated without ever having been
			// activated.
			this.leafFolderStatsCache?.Dispose();
			return eRoleStatus.Removed;
		}

		public const eRole role = eRole.FolderAggregation;

		private MonitorCluster monitorCluster;

		private FoldersDataCollector foldersDataCollector;

		private StatModel<ClientMetricsState> clientMetricsStateStat;

		private IRepositoryTreeHandler repositoryTreeHandler;

		private ILeafFoldersStatsCache leafFolderStatsCache;

		private readonly IRepositoryTree repositoryTree;

		private readonly IAllowedFolderPathProvider allowedFoldersProvider;

		private readonly ILocalAggregationStatsInspector localAggregationStatsInspector;

		private readonly IRolesActivationSettings activationSettings;

		private SubmitAggregationDataJob submitAggregationDataJob;

		private ILog log = LogManager.GetLogger("ClusterMonitor");
	}
}
