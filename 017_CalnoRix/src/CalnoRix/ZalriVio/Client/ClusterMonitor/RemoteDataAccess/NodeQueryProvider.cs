/*
 * Answers record queries for one node from a catalog of record databases, either at once or by
 * handing the query to a continual-query runner that reruns it. One run picks the database and a
 * resource descriptor from the query and scans it, going through a time-bounded partition result
 * cache for hierarchical databases. It keeps only records in folders the user may see, applies
 * focus, match terms and the filter tree, then sorts. Single-node queries return one page or a
 * length-prefixed protobuf export file. Other queries store the sorted records as a partition in
 * MemoryCache.Default, which GetPages, CollectQueryData and ClearPartition later find by ID; Start
 * should run first, and disposing its result stops the cache retention timer.
 */
using FolderTreeSync;
using Microsoft.Win32;
using ProtoBuf;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Logging;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using System.Text.RegularExpressions;
using System.Threading;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Client.Caching;
using CalnoRix.ZalriVio.Client.Extensions;
using log4net;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
	public class NodeQueryProvider
	{
		static readonly ILog _logger = LogManager.GetLogger(typeof (NodeQueryProvider));
		private readonly ILog _timingLogger = LogManager.GetLogger("QueryTimingLog");

		/// <summary>
		/// Key read under HKEY_USERS. It holds the tuning values the constructor reads and the
		/// debug delay values that GetSleepTimeFromRegistry rereads on each call.
		/// </summary>
		private const string HKU_MONITOR_SVC_KEY = @"S-1-5-20\Software\CalnoRix\ZalriVio\MonitorSvc";
		private readonly DBCatalog _dbCatalog;
		private readonly IAllowedFolderPathProvider _allowedFolderPathProvider;
		private IRepositoryTree _repositoryTree;
		/// <summary>
		/// Both default to 10 seconds. The constructor may replace them from the registry before
		/// they size the partition result cache.
		/// </summary>
		private readonly int _querycachetimeframeSec = 10;
		private readonly int _querycacheretentionSec = 10;
		private static double _cacheRefreshDuration = 5.00;
		/// <summary>
		/// Set only by the four-argument constructor, and RunContinualQuery relies on it to create
		/// runners.
		/// </summary>
		private readonly ContinualQueryRunnersManager _continualQueryRunnersManager;
		private readonly IContinualQueryDriverManager<QueryParams, ZalriVioRecordData> _queryDriverManager;

		private readonly ICacheWithExpiration<PrincipleContext, HashSet<string>> _allowedFolderPathsCache;
		private readonly TaskExecuter _datasetPageTaskExecuter;

		/// <summary>
		/// The process-wide default cache. Partitions are stored under their ID, so they share a
		/// key space with anything else kept in MemoryCache.Default.
		/// </summary>
		private readonly MemoryCache _dataPartitionCache = MemoryCache.Default;
		/// <summary>
		/// One lock for all HandlePerfDataUpdate calls, so history updates from concurrent queries
		/// run one at a time.
		/// </summary>
		private readonly object _perfDataUpdateSync = new object();
		/// <summary>
		/// A partition stays cached while it is read at least once every five minutes. The removal
		/// callback only logs the partition ID and the removal reason.
		/// </summary>
		private readonly CacheItemPolicy _cachePolicy = new CacheItemPolicy()
		                                                {
			                                                SlidingExpiration = TimeSpan.FromMinutes(5),
			                                                RemovedCallback = (args =>
			                                                                   {
				                                                                   var partition = args.CacheItem.Value as DataPartitionNode;

				                                                                   _logger.Info(string.Format("Cache item '{0}' was removed due to '{1}'.", partition.ID, args.RemovedReason));
			                                                                   })
		                                                };
		private readonly bool _queryDebugModeEnabled;
		/// <summary>
		/// Caches scanned partitions of hierarchical databases. Its time frame and retention come
		/// from the two second values above.
		/// </summary>
		private readonly PartitionResultCache _partitionResultCache;

		/// <summary>
		/// Folder under the persistent folder that holds TakeAll exports. Start deletes files in it
		/// that are more than an hour old.
		/// </summary>
		private readonly string _exportFolderPath;
		private readonly ComparableComparer _comparableComparer = new ComparableComparer();
		/// <summary>
		/// Used here only to test whether an error message has already been seen, so repeats are
		/// left out of the error text reported for a query.
		/// </summary>
		private readonly ThrottledLogger _getRecordsByPermissionsTreeThrottledLogger;
		private const int kQueryAllowedIPChangeQueryDelaySleepStepMS = 5;

		/// <summary>
		/// Reads optional overrides from the registry. Any failure there is logged and leaves the
		/// remaining defaults as they are, including a missing key, whose null handle makes the
		/// first GetValue throw.
		/// </summary>
		public NodeQueryProvider(DBCatalog dbCatalog,
		                         IAllowedFolderPathProvider allowedFolderPathProvider,
		                         IRepositoryTree repositoryTree)
		{
			_dbCatalog = dbCatalog;
			_allowedFolderPathProvider = allowedFolderPathProvider;
			_repositoryTree = repositoryTree;

			_datasetPageTaskExecuter = new TaskExecuter();
			_datasetPageTaskExecuter.Priority = ThreadPriority.AboveNormal;

			_getRecordsByPermissionsTreeThrottledLogger = new ThrottledLogger(TimeSpan.FromMinutes(5), TimeSpan.FromHours(1));

			try
			{
				using (RegistryKey remoteSvcKey = Registry.Users.OpenSubKey(HKU_MONITOR_SVC_KEY, false))
				{
					// The current value is the default, so an absent value keeps 10 seconds. A
					// value that isn't numeric makes Convert throw, and the catch then skips the
					// settings after it.
					var queryCachetimeframe = remoteSvcKey.GetValue("QueryCacheTimeFrameSec", _querycachetimeframeSec);
					if (queryCachetimeframe != null)
						_querycachetimeframeSec = Convert.ToInt32(queryCachetimeframe);

					var queryCacheRetension = remoteSvcKey.GetValue("QueryCacheRetentionSec", _querycacheretentionSec);
					if (queryCacheRetension != null)
						_querycacheretentionSec = Convert.ToInt32(queryCacheRetension);

					// Any value above zero turns on the delay that RunContinualQuery applies
					// before each rerun.
					var continualQueryDebugMode = remoteSvcKey.GetValue("ContinualQueryDebugMode", 0);
					if (queryCacheRetension != null)
						_queryDebugModeEnabled = Convert.ToInt32(continualQueryDebugMode) > 0;
				}
			}
			catch (Exception ex)
			{
				_logger.Warn("key " + HKU_MONITOR_SVC_KEY + " was not found in the registry. ex: " + ex.ToString());
			}

			// Built only after the registry read so overrides take effect; for example,
			// QueryCacheTimeFrameSec set to 30 gives a 30-second time frame.
			_partitionResultCache = new PartitionResultCache(TimeSpan.FromSeconds(_querycachetimeframeSec), TimeSpan.FromSeconds(_querycacheretentionSec));

			_exportFolderPath = Path.Combine(CalnoRix.ZalriVio.Utils.PersistentFolder, @"QueryExport");
		}

		public NodeQueryProvider(DBCatalog dbCatalog,
		                         IAllowedFolderPathProvider allowedFolderPathProvider,
		                         IRepositoryTree repositoryTree,
		                         ContinualQueryRunnersManager queryRunnersManager) : this(dbCatalog, allowedFolderPathProvider, repositoryTree)
		{
			// The chained constructor has already read the registry and built the caches by the
			// time this runs.
			_continualQueryRunnersManager = queryRunnersManager;
		}

		/// <summary>
		/// Cleans the export folder, then starts cache retention. Disposing the returned container
		/// runs StopCacheRetention.
		/// </summary>
		public IDisposable Start()
		{
			CleanupOldExportFiles();
			return StartCacheRetention();
		}

		private IDisposable StartCacheRetention()
		{
			var disposables = new DisposableContainer();
			_partitionResultCache.StartRetentionTimer();
			disposables.Add(new Action(StopCacheRetention));
			return disposables;
		}

		private void StopCacheRetention()
		{
			_partitionResultCache.StopRetentionTimer();
		}

		private void CleanupOldExportFiles()
		{
			// CreateDirectory makes the folder if it is absent, so GetFiles below does not fail on
			// first use.
			var baseDir = Directory.CreateDirectory(_exportFolderPath);
			// Files created more than one hour before now, in local time, are deleted. At 14:00, a
			// file created at 12:59 goes and one created at 13:01 stays.
			var staleTime = DateTime.Now.AddHours(-1);
			_logger.Info("Cleaning old export files from '" + _exportFolderPath + "' ...");
			foreach (string file in Directory.GetFiles(_exportFolderPath))
			{
				// Only IO and security failures are caught per file, so one locked file doesn't
				// stop the rest. Any other exception propagates out of Start.
				try
				{
					var f = new FileInfo(file);
					if (f.CreationTime < staleTime)
					{
						_logger.Info("Cleaning old export file '" + file + "' ...");
						f.Delete();
					}
				}
				catch (IOException ex)
				{
					_logger.Warn("Failed to delete old export file '" + file + "'", ex);
				}
				catch (System.Security.SecurityException ex)
				{
					_logger.Warn("Failed to delete old export file '" + file + "'", ex);
				}
			}
		}

		/// <summary>
		/// A query carrying a continual query ID is registered with the runner manager and not run
		/// now. Every other query runs immediately.
		/// </summary>
		public PartitionQueryResult Query(QueryParams q)
		{
			if (q.Options?.ContinualQueryOptions?.queryId != null) {
				return RunContinualQuery(q);
			}
			else {
				return RunQuery(q);
			}
		}
		
		private PartitionQueryResult RunContinualQuery(QueryParams siteID2QueryToken)
		{
			_logger.Debug("NodeQueryProvider RunContinualQuery - siteID2QueryToken=" + siteID2QueryToken.Options.ContinualQueryOptions.queryId);

			// The runner calls this lambda each time it reruns the query. The returned result
			// holds only the driver ID and the manager's partition ID, not data.
			var ownerDriverId = _continualQueryRunnersManager.CreateQueryRunner(siteID2QueryToken, ()=>
			{
				if(_queryDebugModeEnabled)
					SleepFromRegistry(siteID2QueryToken);
				return RunQuery(siteID2QueryToken);
			});

			_logger.Debug("NodeQueryProvider RunContinualQuery - siteID2QueryToken=" + siteID2QueryToken.Options.ContinualQueryOptions.queryId + " ownerDriverId=" + ownerDriverId);
			return new PartitionQueryResult()
			{
				OwnerDriverID = ownerDriverId,
				PartitionId = _continualQueryRunnersManager.PartitionID
			};
		}

		/// <summary>
		/// Sleeps in one-second steps and rereads the delay after each step, so a registry change
		/// during the wait lengthens or ends it. With a delay of 2500 it sleeps at 0, 1000 and 2000
		/// and stops at 3000; with -1 it does not sleep.
		/// </summary>
		private static void SleepFromRegistry(QueryParams siteID2QueryToken)
		{
			var sleepTime = GetSleepTimeFromRegistry(siteID2QueryToken);
			var sleptTimeMs = 0;
			while (sleptTimeMs <= sleepTime)
			{
				Thread.Sleep(1000);
				sleptTimeMs += 1000;
				sleepTime = GetSleepTimeFromRegistry(siteID2QueryToken);
			}
		}

		/// <summary>
		/// Returns the delay in milliseconds, or -1 for no delay. It returns -1 when the key or
		/// value is missing, the value isn't an integer, an email filter is set that doesn't match
		/// the user's email ignoring case (a missing user context never matches), or reading
		/// throws.
		/// </summary>
		private static int GetSleepTimeFromRegistry(QueryParams siteID2QueryToken)
		{
			try
			{
				using (RegistryKey remoteSvcKey = Registry.Users.OpenSubKey(HKU_MONITOR_SVC_KEY, false))
				{
					if (remoteSvcKey != null)
					{
						var continualQueryDelayTime = remoteSvcKey.GetValue("ContinualQueryDelayTime");
						int sleepms;
						if (continualQueryDelayTime != null && Int32.TryParse(continualQueryDelayTime.ToString(), out sleepms))
						{
							var continualQueryDelayForEmail = remoteSvcKey.GetValue("ContinualQueryDelayForEmail");
							if (continualQueryDelayForEmail != null && !String.Equals(continualQueryDelayForEmail.ToString(), siteID2QueryToken.UserContext?.Email,
								                                                                                            StringComparison.OrdinalIgnoreCase))
							{
								return -1;
							}
							_logger.Warn(string.Format("NodeQueryProvider RunContinualQuery - siteID2QueryToken={0} sleepTime={1} email={2}",
							                            siteID2QueryToken.Options.ContinualQueryOptions.queryId, sleepms,
							                            siteID2QueryToken.UserContext?.Email));

							return sleepms;
						}
						return -1;
					}

					return -1;
				}
			}
			catch (Exception ex)
			{
				_logger.Error("NodeQueryProvider SleepFromRegistry - siteID2QueryToken=" + siteID2QueryToken.Options.ContinualQueryOptions.queryId + " failed", ex);
				return -1;
			}
		}

		private PartitionQueryResult RunQuery(QueryParams q)
		{
			var requestId = q.requestId;

			// Thread pool headroom is reported for every request, together with its request ID.
			ThreadPool.GetAvailableThreads(out var availableWorkerThreads, out var availableIOThreads);
			ThreadPool.GetMaxThreads(out var maxWorkerThreads, out var maxIOThreads);

			QueryAPIPerformanceLogger.ReportEvent("RunQueryAvailableThreads", null, null, new Tuple<string, object>("requestId", requestId),
			                                      new Tuple<string, object>("IOThreads/MaxIOThreds", $"{availableIOThreads}/{maxIOThreads}"),
			                                      new Tuple<string, object>("WorkerThreads/MaxThreads", $"{availableWorkerThreads}/{maxWorkerThreads}"));

			var pagingTimings = new QueryTimings();

			var runQueryStopWatch = Stopwatch.StartNew();

			// GetRecordsDB may write "Main" into q.Schema, and GetResourceDescriptor reads it.
			// Calling them in the other order would treat an empty schema as not Main.
			var metadata = GetRecordsDB(q);
			var resourceDescriptor = GetResourceDescriptor(q);

			var fieldNames = GetFieldNames(q);

			// The focus, match and filter steps are lazy. They run when sortItems is listed below,
			// so their time lands in SortTime rather than in elapsed.
			var filteredRecords = GetFilteredRecords(metadata, resourceDescriptor, q, fieldNames, pagingTimings);
			runQueryStopWatch.Stop();

			var options = q.Options ?? QueryOptions.Default;
			var pageParams = q.Page ?? QueryPageParams.Default;

			var sortItemsStopWatch = Stopwatch.StartNew();
			// Only the first sort key is used. Each record's key is computed once into
			// CachedRecordItem, and with no key the scan order is kept.
			var sortKey = q.Sort?.FirstOrDefault();
			var sortItems = filteredRecords
			               .Select(r => new CachedRecordItem(r.GetSortKey(sortKey), r));

			if (sortKey != null)
			{
				if (sortKey.SortDirection == QuerySortDirection.Asc)
				{
					sortItems = sortItems.OrderBy(si => si.SortKey);
				}
				else
				{
					sortItems = sortItems.OrderByDescending(si => si.SortKey);
				}
			}

			var res = new PartitionQueryResult { };

			// Materializes the whole pipeline once. Both branches below reuse this list and its
			// count.
			var sortedItems = sortItems.ToList();

			res.SortTime = sortItemsStopWatch.ElapsedMilliseconds;

			try
			{
				// Maps each requested field to its history depth. ToDictionary throws if a field
				// name appears twice.
				var updates = q.Fields?.ToDictionary(p => p.FieldName, p => p.History) ?? new Dictionary<string, int>();

				// Adapts the projection's per-property callback so perf counter values get their
				// history filled.
				void HandleUpdate(PropertyUpdate update, object value) => HandlePerfDataUpdate(value as PerfData, update, updates);

				res.TotalItems = sortedItems.Count;
				_timingLogger.Info(string.Format("NodeQueryProvider Query - res.TotalItems = ({0})", res.TotalItems));
				// TakeAll writes every record to an export file and returns only its path.
				// Otherwise one page is returned: offset 20 with page size 10 gives items 20
				// through 29.
				if (options.SingleNodeQuery)
				{
					sortItemsStopWatch.Restart();
					var currentPageItems = pageParams.TakeAll ?
					                       sortedItems : sortedItems.Skip(pageParams.Offset).Take(pageParams.PageSize);

					var records = currentPageItems
					             .Select(i => i.Record.SelectSpecificFields(q.Fields?.Select(f => f.FieldName) ?? Enumerable.Empty<string>(), HandleUpdate, false))
					             .ToArray();

					if (pageParams.TakeAll)
					{
						res.DataFilePath = GenerateFilePath(requestId, records);
					} else {
						res.Data = records;
					}
					
					sortItemsStopWatch.Stop();

					_timingLogger.Info(string.Format("NodeQueryProvider Query - single node query - generate history data ({0})",
					                                 sortItemsStopWatch.ElapsedMilliseconds));

					// Read after the stopwatch stops. The finally block then copies it into
					// PagingTime.
					pagingTimings.PageingTime = sortItemsStopWatch.ElapsedMilliseconds;
					return res;
				}

				sortItemsStopWatch.Restart();

				// The partition keeps the full sorted list and the projection, which
				// CollectQueryData later uses to shape each record.
				var partition = new DataPartitionNode(sortedItems.Cast<ISortableRecord>().ToList(), sortKey) { Projection = q.Fields?.ToDictionary(p => p.FieldName, p => p.History) ?? new Dictionary<string, int>()};

				OnNewPartitionAdded(partition);

				_logger.Debug("NodeQueryProvider RunQuery - partition.ID=" + partition.ID + " partition was added to cache");
				res.PartitionId = partition.ID;
				// The arguments follow GetPagesRequest's order: offset 0, upper bound -1, smallest
				// page size 10, at most 50 pages.
				res.Pages = partition.GetPages(0, -1, 10, 50).ToArray();

				pagingTimings.PageingTime = sortItemsStopWatch.ElapsedMilliseconds;

				return res;
			}
			finally
			{
				// Runs on both returns and on exceptions. When an exception occurs, the filled
				// result is discarded.
				runQueryStopWatch.Stop();

				res.elapsed = runQueryStopWatch.ElapsedMilliseconds;
				res.ScannedItems = pagingTimings.ScannedItems;
				res.GetPermissionsTime = pagingTimings.GetPermissions;
				res.FilterPermissionsTime = pagingTimings.FilterByPermissions;
				
				res.ScannDBTime = pagingTimings.ScannDB;
				res.PagingTime = pagingTimings.PageingTime;

				_timingLogger.Info(string.Format("NodeQueryProvider Query - elapsed: ({0})", runQueryStopWatch.ElapsedMilliseconds));
			}
		}

		private void OnNewPartitionAdded(DataPartitionNode node) => _dataPartitionCache.Set(node.ID, node, _cachePolicy);

		/// <summary>
		/// The request ID becomes the file name with its extension replaced by tmp, so "abc" gives
		/// "abc.tmp" and "a.b" gives "a.tmp".
		/// </summary>
		private string GenerateFilePath(string key, ZalriVioRecordData[] records)
		{
			string tempName = Path.ChangeExtension(key, "tmp");
			string filePath = Path.Combine(_exportFolderPath, tempName);
			string exportRoot = Path.GetFullPath(_exportFolderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string fullFilePath = Path.GetFullPath(filePath);
			// The full path must start with the export folder plus a separator and be longer than
			// that. Otherwise nothing is written, and "..\x" throws ArgumentException.
			if (!fullFilePath.StartsWith(exportRoot, StringComparison.OrdinalIgnoreCase) || fullFilePath.Length == exportRoot.Length)
			{
				throw new ArgumentException("Export file name '" + key + "' does not resolve to a file inside the export folder.", nameof(key));
			}
			using (var stream = File.OpenWrite(filePath))
			{
				foreach (var record in records)
				{
					// Each record is written as protobuf with a fixed 32-bit length prefix, so a
					// reader must use the same prefix style to split them.
					Serializer.SerializeWithLengthPrefix(stream, record, PrefixStyle.Fixed32);
				}
			}

			return filePath;
		}

		/// <summary>
		/// The caller owns and must dispose the returned stream. It should dispose it before
		/// calling ClearQueryResults, since deleting an open file can fail with an IOException that
		/// is only logged.
		/// </summary>
		public Stream ReadQueryResults(string dataFilePath) => File.OpenRead(dataFilePath);
		public void ClearQueryResults(string dataFilePath)
		{
			try
			{
				File.Delete(dataFilePath);
			} catch (IOException ex) {
				_logger.Warn("Failed to delete query results file '" + dataFilePath + "'", ex);
			}
		}

		/// <summary>
		/// Sets the history depth from the projection, treating 0 as 1; the property name must be a
		/// key there. It takes the last depth samples of HistorySamples in reverse order, so
		/// samples a to e with depth 3 give e, d, c.
		/// </summary>
		private void HandlePerfDataUpdate(PerfData perfData, PropertyUpdate update, Dictionary<string, int> maximum)
		{
			if (perfData != null)
			{
				var perfUpdate = update as PerfDataUpdate;
				if (perfUpdate != null)
				{
					lock (_perfDataUpdateSync)
					{
						perfUpdate.InnerValue.HistorySize = maximum[update.PropertyName]==0 ? 1 :  maximum[update.PropertyName];
						_timingLogger.Debug($"Start handle {((PropertyUpdate)perfUpdate).PropertyName} perfData.History (A).0  HistorySize= {perfUpdate.InnerValue.HistorySize}");


						var tmpHistory = perfData.HistorySamples.ToList();
						_timingLogger.Debug($"\thandle {((PropertyUpdate)perfUpdate).PropertyName} perfData.History (A).1  after building tmpHistory");

						var historySamples = Enumerable.Reverse(tmpHistory).Take(perfUpdate.InnerValue.HistorySize).ToList();
						_timingLogger.Debug($"\thandle {((PropertyUpdate)perfUpdate).PropertyName} perfData.History (A).2  after tmpHistory.Reverse().Take(..)");

						// With depth 1, the single sample's timestamp is set to the current UTC
						// time.
						if (perfUpdate.InnerValue.HistorySize==1)
						{
							if  (historySamples.Count > 0)
								historySamples[0].TimeStamp = DateTime.UtcNow;
						}
						// When there are fewer samples than the depth, one extra value is
						// appended: LastValue if present, otherwise _oLastRemovedFromQueue.
						if (perfUpdate.InnerValue.HistorySize>historySamples.Count)
						{
							if (perfData.LastValue != null)
							{
								_timingLogger.Debug($"\thandle {((PropertyUpdate)perfUpdate).PropertyName} perfData.History (A).3  historySamples.Count={historySamples.Count} ==> Add (perfData.LastValue {perfData.LastValue}");
								historySamples.Add(perfData.LastValue);

							}else if (perfData._oLastRemovedFromQueue != null)
							{
								_timingLogger.Debug($"\thandle {((PropertyUpdate)perfUpdate).PropertyName} perfData.History (A).3  historySamples.Count={historySamples.Count} ==> Add (perfData._oLastRemovedFromQueue {perfData._oLastRemovedFromQueue}");
								historySamples.Add(perfData._oLastRemovedFromQueue);
							}
						}
						historySamples?.ForEach(p => p.TimeStamp = p.TimeStamp.ToUniversalTime());
						_timingLogger.Debug($"\thandle {((PropertyUpdate)perfUpdate).PropertyName} perfData.History (A).4  after historySamples.ForEach (set timeStamp)");


						perfUpdate.InnerValue.HistorySamples = historySamples?.ToArray();
						_timingLogger.Debug($"\thandle {((PropertyUpdate)perfUpdate).PropertyName} perfData.History (A).5  after assigning historySamples?.ToArray()");

						// The severity is copied as its integer value alongside the history.
						perfUpdate.InnerValue.SeverityLevelValue = (int) perfData.SeverityLevel;

						_timingLogger.Debug($"Done handle {((PropertyUpdate)perfUpdate).PropertyName} perfData.History (B)");
					}
				}
			}
		}

		/// <summary>
		/// Collects the record's own folder paths. A Linux process adds its machine's folder and
		/// returns early; an association owned by a Linux computer adds that computer's folder; a
		/// logical disk flagged IsLinux adds its own folder.
		/// </summary>
		private IEnumerable<string> GetFolderPaths(paRecord record)
		{
			var folderPaths = new HashSet<string>();
			folderPaths.AddMany(record.GetFolderPaths());
			
			if (record is paLinuxProcessRecord process)
			{
				if (!string.IsNullOrEmpty(process.oMachine?.sFolderPath))
				{
					folderPaths.Add(process.oMachine.sFolderPath);
				}
				return folderPaths;
			}
	
			if (record is AssociationRecord assocRecord)
			{
				if (assocRecord.Owner is paLinuxComputerRecord linuxComp)
				{
					if (!string.IsNullOrEmpty(linuxComp.sFolderPath))
					{
						folderPaths.Add(linuxComp.sFolderPath);
					}
				}
			}
			
			if (record is paLinuxLogicalDiskRecord disk && disk.IsLinux)
			{
				if (!string.IsNullOrEmpty(disk.sFolderPath))
				{
					folderPaths.Add(disk.sFolderPath);
				}
			}
			
			return folderPaths;
		}

		/// <summary>
		/// Takes the permission-trimmed records and narrows them lazily by focus, then match terms,
		/// then the filter tree, in that order.
		/// </summary>
		private IEnumerable<paRecord> GetFilteredRecords(IRecordsDB records,
		                                                 ResourceDescriptor resourceDescriptor,
		                                                 QueryParams q,
		                                                 HashSet<string> queryFieldNames,
		                                                 QueryTimings pagingTimings)
		{
			var recs = GetFilteredRecords(records, resourceDescriptor, q, pagingTimings);

			var focus = q.Focus;
			// A record stays when any of its folder paths is the focus folder or lies below it.
			if (!string.IsNullOrEmpty(focus))
				recs = recs.Where(c => CheckFocus(focus, GetFolderPaths(c)));

			if (q.Matchs != null && q.Matchs.Any())
			{
				string matchTerm = "";

				var matches = new List<QueryMatchParams>();

				foreach (var qm in q.Matchs)
				{
					if (String.IsNullOrEmpty(qm.MatchTerm))
						continue;

					matchTerm = qm.MatchTerm;
					// A plain term is escaped and each asterisk becomes ".*", so "web*01" becomes
					// "web.*01". The pattern is unanchored, so it matches anywhere in the value.
					if (!qm.IsRegex)
						matchTerm = Regex.Escape(qm.MatchTerm).Replace(@"\*", ".*");

					// An empty or "*" field name expands to every requested field. With no
					// requested fields this adds nothing, and if no entries result the match step
					// removes no record.
					if (string.IsNullOrEmpty(qm.FieldName) || qm.FieldName == "*")
					{
						queryFieldNames.ForEach(c => matches.Add(new QueryMatchParams()
						{
							FieldName = c,
							MatchTerm = matchTerm,
							IsRegex = qm.IsRegex
						}));
					}
					else
					{
						matches.Add(new QueryMatchParams()
						{
							FieldName = qm.FieldName,
							IsRegex = qm.IsRegex,
							MatchTerm = matchTerm
						});
					}
				}
				
				if (matches.Count > 0)
				{
					// Keeps only fields whose column type in the table's schema is string, and
					// builds case-insensitive regexes once per query. If every field is dropped,
					// the dictionary is empty and no record passes.
					var matchesFieldsToRegex = matches.GroupBy(m => m.FieldName)
						.Where(g => ZalriVioSchemaFactory.Schema[q.Table]?[g.Key]?.ColumnType == typeof(string))
						.ToDictionary(g => g.Key, g => g.Select(m => new Regex(m.MatchTerm, RegexOptions.IgnoreCase)).ToList());
					
	
					// A record passes if any regex of any field matches its value, so terms and
					// fields combine with OR.
					recs = recs.Where(c =>
					{
						// Search in any string property strings
						foreach (var matchProperty in matchesFieldsToRegex)
						{
							var value = c.GetPropertyValue(matchProperty.Key);
							if (value != null)
							{
								foreach (var regex in matchProperty.Value)
								{
									if (regex.IsMatch(Convert.ToString(value)))
									{
										return true;
									}
								}
							}
						}
						
						return false;
					});
				}
			}

			if (q.Filter != null)
				return recs.Where(rec => CheckFilter(rec, q.Table, q.Filter));

			return recs;
		}

		/// <summary>
		/// True only when the whole filter is one "eq" predicate on scopeField. scopeValue is cast
		/// to string for any top-level predicate, so a non-string value throws
		/// InvalidCastException.
		/// </summary>
		public static bool IsScopeQuery(QueryParams q, string scopeField, out object scopeValue)
		{
			scopeValue = null;
			if (q.Filter is QueryPredicate predicate)
			{
				scopeValue = (string)predicate.Field.Value;
				if (predicate.Operator.Equals("eq"))
					return predicate.Field.PropertyName.Equals(scopeField);
				return false;
			}

			return false;
		}

		/// <summary>
		/// Discards the returned paths. Any effect comes from the provider while it computes them.
		/// </summary>
		public void TryRefreshCache(PrincipleContext user)
		{
			_allowedFolderPathProvider.GetAllowedFolderPaths(user);
		}

		/// <summary>
		/// For non-hierarchical databases, returns the database's query result directly with no
		/// permission check. Otherwise it reads the cached partition and keeps every record for
		/// users where IsCUReadOnly holds. For everyone else, it keeps a record only if its nearest
		/// folder's path is in the allowed set.
		/// </summary>
		private IEnumerable<paRecord> GetFilteredRecords(IRecordsDB records,
		                                                 ResourceDescriptor resourceDescriptor,
		                                                 QueryParams q,
		                                                 QueryTimings pagingTimings)
		{
			var watc = new Stopwatch();
			var tmpError = string.Empty;

			if (!records.HasHierarchicalStructure)
			{
				watc.Restart();
				var queryResult = records.Query(resourceDescriptor);

				pagingTimings.ScannDB = watc.ElapsedMilliseconds;
				pagingTimings.ScannedItems = queryResult.Count;

				var qres = queryResult.Cast<paRecord>();

				QueryAPIPerformanceLogger.ReportEvent("GetQueryByResource", null, null, new Tuple<string, object>("requestId", q.requestId),
				                                      new Tuple<string, object>("nodeTimeElapsed", watc.ElapsedMilliseconds.ToString()));

				return qres;
			}
				
			// The bypass flag is handed to partition.Get, which also reports whether a cache
			// refresh was invoked.
			var bypassResultCache = q.Options != null && q.Options.BypassResultCache;
			watc.Restart();
			var partition = _partitionResultCache.Get(q.Schema, records, resourceDescriptor);
			var cacheRefreshedInvoked = false;
			var partitionRecords = partition.Get(out cacheRefreshedInvoked, bypassResultCache);
			pagingTimings.ScannDB = watc.ElapsedMilliseconds;
			pagingTimings.ScannedItems = partition.Size;

			QueryAPIPerformanceLogger.ReportEvent("GetQueryByResource", null, null, new Tuple<string, object>("CacheRefreshedInvoked", cacheRefreshedInvoked),
			                                      new Tuple<string, object>("requestId", q.requestId),
			                                      new Tuple<string, object>("nodeTimeElapsed", watc.ElapsedMilliseconds.ToString()));


			var filteredrecords = new List<paRecord>();
			var us = q.UserContext;
			if (us.IsCUReadOnly())
			{
				filteredrecords.AddRange(partitionRecords);
			}
			else
			{
				watc.Restart();
				var allowed_set = _allowedFolderPathProvider.GetAllowedFolderPaths(us);
				pagingTimings.GetPermissions = watc.ElapsedMilliseconds;

				QueryAPIPerformanceLogger.ReportEvent("GetTreeFromCache", null, null, new Tuple<string, object>("requestId", q.requestId),
				                                      new Tuple<string, object>("nodeTimeElapsed", watc.ElapsedMilliseconds.ToString()));

				_timingLogger.Info(string.Format("NodeQueryProvider GetFilteredRecordsByUser - tree ToDictionary ({0})", watc.ElapsedMilliseconds));

				watc.Restart();

				try
				{
					// Walks from the record's securable record up through Parent until it reaches
					// a folder that isn't IVolatileFolder, or until the chain ends. Records with
					// no repository record, or whose chain ends first, get no folder and are
					// dropped by the Where below.
					var partitionResult = partitionRecords
					                      .Select(rec =>
					                      {
						                      var error = string.Empty;
						                      string recordInfo =
							                      $"RecordID = {rec.ID} RecordType= {rec.GetType()}.";

						                      string folderPath = "";
						                      try
						                      {
							                      if (rec is AssociationRecord assRec && assRec.Owner is null)
							                      {
								                      _logger.Warn("Assoc record " + assRec.ID + " type= " +
								                                   assRec.AssociationName + " does not has Owner!!");
								                      recordInfo +=
									                      $" Association record= {assRec.ID} Owner Order= {assRec.OwnerOrder} Entity Name= {assRec.EntityName} without Owner record!";
							                      }
							                      else
							                      {
								                      recordInfo += $" EntityType ={rec.EntityType}, sFolderPath ={rec.sFolderPath}, Identity ={rec.Identity}";
							                      }


							                      var sec = rec.SecurableRecord as paRepositoryRecord;

							                      if (sec != null)
							                      {
								                      var folderRecord = sec as paFolderRecord;
								                      if (folderRecord != null)
									                      folderPath = folderRecord.Path;

								                      while (folderRecord == null || folderRecord is IVolatileFolder)
								                      {
									                      if (sec.Parent is null)
									                      {
										                      error = ("Error on GetFilteredRecordsByUser. sec.Parent is null. record details: " +
										                               recordInfo + " \n");
										                      _logger.Error(error);
										                      // Messages the throttled logger already holds are
										                      // left out of the per-query error text, though each
										                      // one is still logged.
										                      if (!_getRecordsByPermissionsTreeThrottledLogger.ContainsMessage(error))
											                      tmpError += error;
										                      break;
									                      }

									                      sec = sec.Parent;
									                      folderRecord = sec as paFolderRecord;
								                      }

								                      return (folder: folderRecord, record: rec);
							                      }

							                      error = "Failed to get Folder for Record= " + rec.ID + ". SecurableRecord is null or no cast to paRepositoryRecord. RecordDetails= " +
							                              recordInfo + "\n";
							                      if (!_getRecordsByPermissionsTreeThrottledLogger.ContainsMessage(error))
								                      tmpError += error;
							                      _logger.Warn(error);
						                      }
						                      catch (Exception ex)
						                      {
							                      error = ("GetFilteredRecordsByUser Failed for record= " + recordInfo +
							                               $" folder {folderPath}. \n");
							                      _logger.Error(error, ex);
							                      if (!_getRecordsByPermissionsTreeThrottledLogger.ContainsMessage(error))
								                      tmpError += error;
						                      }
							                      
						                      return (folder: (paFolderRecord) null, record: rec);
					                      })
					                      .Where(el => el.folder != null)
					                      .GroupBy(item => item.folder);


					foreach (var i in partitionResult)
					{
						try
						{
							paFolderRecord key = i.Key;
							if (allowed_set.Contains(key.Path))
							{
								filteredrecords.AddRange(i.Select(r => r.record));
							}
						}
						catch (Exception ex)
						{
							_logger.Error("GetFilteredRecordsByUser byPermissionFolder for folder " + i.Key.sName, ex);
							// The rethrow reaches the outer catch. That catch reports the error
							// and keeps the records added before it, so the result may be partial.
							throw;
						}
					}
						
					// The errors gathered for all records are reported once per query.
					if (!String.IsNullOrEmpty(tmpError))
					{
						QueryAPIPerformanceLogger.ReportError("Error_GetRecordPermissionsFolder", null, tmpError, new Tuple<string, object>("requestId", q.requestId), new Tuple<string, object>("nodeTimeElapsed", watc.ElapsedMilliseconds.ToString()),
						                                      new Tuple<string, object>("allowedFoldersCount", allowed_set.Count), new Tuple<string, object>("totalItemsCount", pagingTimings.ScannedItems));
					}
						
						
					pagingTimings.FilterByPermissions = watc.ElapsedMilliseconds;		

				}
				catch (Exception ex)
				{
					QueryAPIPerformanceLogger.ReportError("Error_GetRecordsByPermissionsTree", null, ex.Message, new Tuple<string, object>("requestId", q.requestId), new Tuple<string, object>("nodeTimeElapsed", watc.ElapsedMilliseconds.ToString()),
					                                      new Tuple<string, object>("allowedFoldersCount", allowed_set.Count), new Tuple<string, object>("totalItemsCount", pagingTimings.ScannedItems));

				}


				watc.Stop();
				QueryAPIPerformanceLogger.ReportEvent("GetRecordsByPermissionsTree", null, null, new Tuple<string, object>("requestId", q.requestId), new Tuple<string, object>("nodeTimeElapsed", watc.ElapsedMilliseconds.ToString()),
				                                      new Tuple<string, object>("allowedFoldersCount", allowed_set.Count), new Tuple<string, object>("totalItemsCount", pagingTimings.ScannedItems));
			}

			return filteredrecords;
		}

		private bool CheckFocus(string focus, IEnumerable<string> folderPaths)
		{
			foreach (var folder in folderPaths)
			{
				if (FolderInFocus(folder, focus))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Matches when the folder equals the focus ignoring case, or continues with a backslash.
		/// With focus "\A\B", "\A\B\C" matches and "\A\BC" does not; a focus ending in a backslash
		/// matches only that folder itself.
		/// </summary>
		private bool FolderInFocus(string folder, string focusPath)
		{
			if (folder != null && folder.StartsWith(focusPath, StringComparison.InvariantCultureIgnoreCase))
			{
				var rem = folder.Remove(0, focusPath.Length);
				if (string.IsNullOrWhiteSpace(rem))
					return true;
				if (rem.IndexOf(@"\") == 0)
					return true;
			}

			return false;
		}

		/// <summary>
		/// A predicate reads the record's property. A counter uses fCurrentValue unless it is
		/// disabled, faulted or has no LastValue, and enum values on both sides become the enum's
		/// underlying type, with Int32 as the fallback. A missing or null value fails every
		/// operator, including "ne", and so does an unknown operator.
		/// </summary>
		private bool CheckFilter(paRecord p, string table, QueryBooleanParams f)
		{
			if (f is QueryPredicate cond)
			{
				object x = cond.Field.Value;

				p.Properties.TryGetValue(cond.Field.PropertyName, out RecordProperty property);

				object y = null;
				if (property != null)
				{
					y = property.Value;
					if (property.MetaData.IsCounter && y is PerfData perfData)
					{
						if (perfData.IsDisabled() || perfData.IsFaulted() || perfData.LastValue == null)
							y = null;
						else
							y = perfData.fCurrentValue;
					}
					else if (property.MetaData.ColumnType.IsEnum && y != null)
					{
						try
						{
							var underlyingType = Enum.GetUnderlyingType(property.MetaData.ColumnType);
							y = Convert.ChangeType(y, underlyingType);
							x = Convert.ChangeType(x, underlyingType);
						}
						catch
						{
							y = Convert.ToInt32(y);
							x = Convert.ToInt32(x);
						}
					}
				}

				if (y == null)
					return false;

				switch (cond.Operator)
				{
					case "eq":
						// The record value is passed first, so "gt" means the record value is
						// greater than the filter value.
						return Compare(y, x) == 0;
					case "ne":
						return Compare(y, x) != 0;
					case "gt":
						return Compare(y, x) > 0;
					case "gte":
						return Compare(y, x) >= 0;
					case "lt":
						return Compare(y, x) < 0;
					case "lte":
						return Compare(y, x) <= 0;
					case "like":
						return IsSatisfiedLikeCondition(y, x);
					case "mask":
						return IsSatisfiedMaskCondition(y, x);
					case "strContained":
						return IsSatisfiedStrContainedCondition(y, x);
				}
			}
			else if (f is QueryLogicalParams set)
			{
				switch (set.LogicalOperator)
				{
					case "and":
						// With no items, "and" is true and "or" is false. "not" looks only at the
						// first item.
						return set.Items.All((fs) => CheckFilter(p, table, fs));
					case "or":
						return set.Items.Any((fs) => CheckFilter(p, table, fs));
					case "not":
						return !CheckFilter(p, table, set.Items[0]);
				}
			}

			return false;
		}

		/// <summary>
		/// Values that aren't IComparable reach the comparer as null.
		/// </summary>
		private int Compare(object x, object y)=> _comparableComparer.Compare(x as IComparable, y as IComparable);

		/// <summary>
		/// Receives the record value as x and the pattern as y. Both must be non-empty and are
		/// lowercased before Like.
		/// </summary>
		private static bool IsSatisfiedLikeCondition(object x, object y)
		{
			var xs = x as string;
			var ys = y as string;
			if (!String.IsNullOrEmpty(xs) && !String.IsNullOrEmpty(ys))
			{
				return xs.ToLower().Like(ys.ToLower());
			}
			return false;
		}

		/// <summary>
		/// From CheckFilter, x is the record value and y the filter value. StrContained is called
		/// on the lowercased filter value with the lowercased record value.
		/// </summary>
		public static bool IsSatisfiedStrContainedCondition(object x, object y)
		{
			var xs = x as string;
			var ys = y as string;
			if (!String.IsNullOrEmpty(ys) && !String.IsNullOrEmpty(xs))
			{
				return ys.ToLower().StrContained(xs.ToLower());
			}
			return false;
		}
		/// <summary>
		/// True when every bit of the filter value is set in the record value: record 13 with mask
		/// 5 gives 13 &amp; 5 = 5, true; mask 6 gives 4, false. Only a long record value uses
		/// 64-bit math.
		/// </summary>
		private static bool IsSatisfiedMaskCondition(object x, object y)
		{
			if (x is long)
				return IsSatisfiedMaskConditionForLongTypes(x, y);
			else
			{
				int yy = Convert.ToInt32(y);
				return ((Convert.ToInt32(x) & yy) == yy);
			}
		}

		private static bool IsSatisfiedMaskConditionForLongTypes(object x, object y)
		{
			var yy = Convert.ToInt64(y);
			return ((Convert.ToInt64(x) & yy) == yy);
		}

		/// <summary>
		/// Returns an empty response, with Pages unset, when the partition has expired or was
		/// cleared. A successful Get also restarts the sliding five-minute expiry.
		/// </summary>
		public GetPagesResponse GetPages(GetPagesRequest request)
		{
			var res = new GetPagesResponse();

			var node = _dataPartitionCache.Get(request.PartitionId) as DataPartitionNode;
			if (node == null)
				return res;

			res.Pages = node.GetPages(request.Offset, request.Uppebound, request.SmallestPageSize, request.MaxPages).ToArray();

			return res;
		}

		/// <summary>
		/// Returns Count records from Offset of a cached partition, projected to the partition's
		/// stored fields. History depths come from the same projection.
		/// </summary>
		public CollectQueryDataResponse CollectQueryData(CollectQueryDataRequest req)
		{
			var res = new CollectQueryDataResponse();

			var partition = _dataPartitionCache.Get(req.PartitionId) as DataPartitionNode;

			if (partition == null)
			{
				return res;
			}

			res.Data = partition.Get(req.Offset, req.Count).Cast<CachedRecordItem>().Select(c=>c.Record.SelectSpecificFields(
			                                                                                                           partition.Projection.Select(
				                                                                                                           i => i.Key),
			                                                                                                           (update, d2) =>
			                                                                                                           {
				                                                                                                           HandlePerfDataUpdate(
					                                                                                                           d2 as PerfData,
					                                                                                                           update,
					                                                                                                           partition.Projection);
			                                                                                                           },
			                                                                                                           false)
			                                                                                                       ).ToArray();

			return res;
		}

		public void ClearPartition(string id)
		{
			// Removing an unknown ID does nothing. A real removal also fires the policy's
			// callback, which logs the reason.
			var item = _dataPartitionCache.Remove(id);
			_logger.Debug("NodeQueryProvider ClearPartition - partition.ID=" + id + " partition was removed from cache");
		}

		/// <summary>
		/// Distinct requested field names; the match step expands wildcard terms over these.
		/// </summary>
		private HashSet<string> GetFieldNames(QueryParams q)
		{
			var fieldNames = new HashSet<string>();
			if (q.Fields != null)
				fieldNames.AddMany(q.Fields.Select(f => f.FieldName));
			return fieldNames;
		}

		/// <summary>
		/// An empty schema defaults to "Main" and is written back into the query, which later steps
		/// read.
		/// </summary>
		private IRecordsDB GetRecordsDB(QueryParams q)
		{
			if (string.IsNullOrEmpty(q.Schema))
			{
				q.Schema = "Main";
				return _dbCatalog["Main"];
			}

			return _dbCatalog[q.Schema];
		}

		/// <summary>
		/// If the resolver finds an indexed predicate in the filter, a primary key gives a lookup
		/// by key, and any other field gives a property-index lookup with enum keys converted to
		/// the enum type. The index only narrows the scan, because CheckFilter still applies the
		/// full filter later.
		/// </summary>
		private ResourceDescriptor GetResourceDescriptor(QueryParams q)
		{
			ResourceDescriptor resourceDescriptor = null;
			if (q.Filter != null)
			{
				var predicate = QueryResourceResolver.FindIndexedPredicate(q.Table, q.Filter, out ZalriVioFieldDescriptor fieldDescriptor);
				if (predicate != null)
				{
					var key = predicate.Field.Value;
					if (fieldDescriptor.IsPrimaryKey)
					{
						resourceDescriptor = new ResourceDescriptor(q.Table, key, RecordsDBQueryType.Records);
					}
					else
					{
						if (fieldDescriptor.ColumnType.IsEnum)
							key = Enum.ToObject(fieldDescriptor.ColumnType, key);

						resourceDescriptor = new ResourceDescriptor(q.Table, RecordsDBQueryType.PropertyIndex)
						                     {
							                     IndexProperty = predicate.Field.PropertyName,
							                     Key = key
						                     };
					}
				}
			}

			if (resourceDescriptor == null)
				resourceDescriptor = new ResourceDescriptor(q.Table, RecordsDBQueryType.Records);

			// Outside the Main schema, a table the schema factory knows as a virtual table is
			// queried as virtual records.
			if (q.Schema != "Main" && ZalriVioSchemaFactory.Factory.TryGetVirtualTable(resourceDescriptor.ResourceName) != null)
				resourceDescriptor.QueryType = RecordsDBQueryType.VirtualRecords;

			return resourceDescriptor;
		}
	}
}
