/*
 * Runs a repeating job that asks a FolderStatsDataCollector, built over a main and an aggregation
 * records DB, to gather leaf statistics every FolderAggregationInterval, five seconds by default.
 * When the job starts, the collector begins streaming data source updates into the stats, and the
 * handle it returns is kept. Stopping disposes that handle, so updates flow only between
 * OnStarting and OnStopping. A failed run is logged and not rethrown, so later runs still happen.
 */
using System;
using System.Threading;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
	public class FolderStatsScheduleJob : RepetitiveJob, IAggregationMetricsManager, IRepetitiveJob, IDisposable
	{
		private static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.FolderStatsScheduleJob");

		private FolderStatsDataCollector m_folderStatsDataCollector;

		private IDisposable m_dataStreamDisposer;

		public TimeSpan FolderAggregationInterval { get; set; }

		public TimeSpan ProcessAggregationInterval { get; set; }

		public FolderStatsScheduleJob(IRecordsDB main, IRecordsDB agg)
		{
			m_folderStatsDataCollector = new FolderStatsDataCollector(main, agg);
			FolderAggregationInterval = TimeSpan.FromSeconds(5.0);
			ProcessAggregationInterval = TimeSpan.Zero;
		}

		/// <summary>
		/// Takes the catalog entries "Main" and "Local Aggregation" as the main and aggregation
		/// databases.
		/// </summary>
		public FolderStatsScheduleJob(IClusterController cluster)
			: this(cluster.Cluster.DBCatalog["Main"], cluster.Cluster.DBCatalog["Local Aggregation"])
		{
		}

		public IAggregationMetricsManager CreateSubTreeManager(string folderId, IRecordsDB aggregationDB)
		{
			// The same instance is returned for every folder and both arguments are ignored, so
			// all subtrees share this one manager.
			return this;
		}

		protected override TimeSpan GetJobInterval()
		{
			return FolderAggregationInterval;
		}

		protected override void DoJob(CancellationToken token)
		{
			try
			{
				if (!token.IsCancellationRequested)
				{
					m_folderStatsDataCollector.GatherLeafsStats();
				}
			}
			catch (Exception ex)
			{
				log.Error((object)"An error occurred while collecting folder stats.", ex);
			}
		}

		protected override void OnStarting()
		{
			m_dataStreamDisposer = m_folderStatsDataCollector.StreamDataSourceUpdatesToStats();
		}

		protected override void OnStopping()
		{
			if (m_dataStreamDisposer != null)
			{
				m_dataStreamDisposer.Dispose();
				// Clearing the field makes a second stop skip the dispose.
				m_dataStreamDisposer = null;
			}
		}
	}
}
