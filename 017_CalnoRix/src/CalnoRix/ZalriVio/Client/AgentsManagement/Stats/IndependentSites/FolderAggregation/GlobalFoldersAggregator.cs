/*
 * Aggregates folder statistics for the current site. AggregateFolders merges incoming records
 * through the stats collector, updates the leaf-folder cache with the merged updates, and then has
 * the collector update folders through the repository tree and update bridge. It reports success
 * or failure through events. InitiateAggregation only asks the independent-sites service to start
 * folder aggregation for this site. The collector and its bridge are built once in the
 * constructor, and the bridge is released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Common.Logging;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.IndependentSites.Contracts.FolderAggregation;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.Events;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.FolderAggregation
{
	public partial class GlobalFoldersAggregator : IGlobalFoldersAggregator, IGlobalAggregator, IDisposable
	{
		private static readonly ILog Log = LogManager.GetLogger(nameof(GlobalFoldersAggregator));

		public event EventHandler<GlobalAggregationCompletedEventArgs> GlobalAggregationDataCompleted;
		public event EventHandler<GlobalAggregationFailedEventArgs> GlobalAggregationDataFailed;

		private readonly IRepositoryTree _repositoryTree;
		private readonly IIndependentSitesHelper _independentSitesHelper;
		private readonly IIndependentSitesClientManager _independentSitesClientManager;

		private readonly FolderStatsDataCollector _folderStatsDataCollector;
		private readonly FolderUpdateBridge _folderUpdateBridge;
		private readonly ILeafFoldersStatsCache _leafFolderStatsCache;
		/// <summary>
		/// Static, so every instance in the process shares one lock, and AggregateFolders calls run
		/// one at a time even on different aggregators.
		/// </summary>
		private static readonly object _aggregationLocker = new object();

		public GlobalFoldersAggregator(
			MonitorCluster cluster,
			IRepositoryTree repositoryTree,
			IIndependentSitesHelper independentSitesHelper,
			IIndependentSitesClientManager independentSitesClientManager,
			ILeafFoldersStatsCache globalfoldersLeafStatsCache
			)
		{
			// The cluster is not stored; it is used only to look up the Main and Local Aggregation
			// catalog entries for the collector.
			if (cluster == null)
			{
				throw new ArgumentNullException(nameof(cluster));
			}

			_repositoryTree = repositoryTree ?? throw new ArgumentNullException(nameof(repositoryTree));
			_independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
			_independentSitesClientManager = independentSitesClientManager ?? throw new ArgumentNullException(nameof(independentSitesClientManager));

			_folderStatsDataCollector = new FolderStatsDataCollector(cluster.DBCatalog["Main"], cluster.DBCatalog["Local Aggregation"]);
			// The bridge is obtained from the collector just built, and it is the disposable that
			// Dispose releases.
			_folderUpdateBridge = _folderStatsDataCollector.StreamDataSourceUpdatesToFolders();			
			
			_leafFolderStatsCache = globalfoldersLeafStatsCache ?? throw new ArgumentNullException(nameof(globalfoldersLeafStatsCache));
		}

		public void AggregateFolders(IReadOnlyCollection<ZalriVioRecordData> aggregationRecords, Guid correlationId)
		{
			// The null check and any exception from a Completed handler are caught below as well,
			// so failures are reported through GlobalAggregationDataFailed instead of being thrown
			// to the caller.
			try
			{
				if (aggregationRecords == null)
				{
					throw new ArgumentNullException(nameof(aggregationRecords));
				}

				lock (_aggregationLocker)
				{
					Log.Debug($"event_name=MergeStats correlation_id={correlationId} aggregation_record_count={aggregationRecords.Count}");
					var mergeStatsResult = _folderStatsDataCollector.MergeStats(aggregationRecords);

					// The cache and the folder update below both use the mergedUpdates and folders
					// from this single MergeStats call.
					_leafFolderStatsCache.Update(mergeStatsResult.mergedUpdates, mergeStatsResult.folders);

					Log.Debug($"event_name=UpdatingFoldersFromLeafStats correlation_id={correlationId} aggregation_record_count={aggregationRecords.Count}");
					// The missingFolders from the same merge are handed over together with the
					// repository tree and the bridge.
					_folderStatsDataCollector.UpdateFoldersFromLeafStats(
						mergeStatsResult.mergedUpdates,
						_repositoryTree,
						_folderUpdateBridge,
						mergeStatsResult.folders,
						mergeStatsResult.missingFolders);
					Log.Debug($"event_name=FoldersFromLeafStatsWereUpdated correlation_id={correlationId}");

					// Raised while the lock is still held, so handlers run while other
					// aggregations wait.
					GlobalAggregationDataCompleted?.Invoke(this, new GlobalAggregationCompletedEventArgs(correlationId));
				}
			}
			catch (Exception e)
			{
				Log.Error($"event_name=AggregateFolderStatsFailed correlation_id={correlationId}", e);
				GlobalAggregationDataFailed?.Invoke(this, new GlobalAggregationFailedEventArgs(correlationId, e));
			}
		}

		/// <summary>
		/// Nothing is caught here: Guid.Parse throws if CurrentSiteId is null or not a valid GUID,
		/// and service failures or cancellation pass to the awaiting caller.
		/// </summary>
		public async Task InitiateAggregation(Guid correlationId, CancellationToken token)
		{
			var aggregateFoldersRequest = new InitiateFolderAggregationRequest
			{
				SiteId = Guid.Parse(_independentSitesHelper.CurrentSiteId)
			};

			await _independentSitesClientManager
				.GetIndependentSitesServiceClient()
				.InitiateFolderAggregation(aggregateFoldersRequest, correlationId, token);
		}

		public void Dispose()
		{
			_folderUpdateBridge?.Dispose();
		}
	}
}
