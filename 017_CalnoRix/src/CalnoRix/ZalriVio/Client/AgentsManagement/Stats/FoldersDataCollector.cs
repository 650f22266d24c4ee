/*
 * Gathers folder statistics records from every cluster node on a repeating schedule, merges them
 * and sends the result to a leaf-folder cache, to optional storage and to folder objects.
 * FoldersDataCollector is a repetitive job: OnStarting opens the update bridge that DoJob later
 * hands to UpdateFoldersFromLeafStats, and OnStopping disposes it. Each cycle queries nodes in
 * parallel, tags every record with its node's site id, flattens the records, merges them and then
 * branches on the independent-site flags. The extension class pivots records into columns, reduces
 * each column according to an aggregation map, groups records by a property and joins dictionaries
 * by key.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.DB.Events;
using CalnoRix.ZalriVio.Client.Threading;
using CalnoRix.ZalriVio.Client.WebInterface.ControllerData;
using CalnoRix.ZalriVio.Client.WebInterface.ControllerData.DB;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public class FoldersDataCollector : RepetitiveJob
    {
        private static readonly log4net.ILog s_logger = log4net.LogManager.GetLogger("martX.ZalriVio.Client.FoldersDataCollector");

        #region Dependencies

        /// <summary>
        /// Data collector that aggregates the data from the leaf sites in the system into folder objects
        /// </summary>
        private readonly FolderStatsDataCollector _dataCollector;

        /// <summary>
        /// Cluster controller for querying nodes.
        /// </summary>
        private readonly IClusterController _clusterController;

        /// <summary>
        /// Repository tree with folders created in the system.
        /// </summary>
        private readonly IRepositoryTree _repoTree;

        /// <summary>
        /// The independent sites helper object
        /// </summary>
        private readonly IIndependentSitesHelper _independentSitesHelper;

        /// <summary>
        /// Stream that updates folder objects with aggregated data
        /// </summary>
        private FolderUpdateBridge _folderAggregatedDataBridge;

        /// <summary>
        /// In memory cache for all the folder aggregated statistics in the system
        /// </summary>
        private readonly ILeafFoldersStatsCache _leafFoldersCacheAggregator;

        /// <summary>
        /// Folder aggregation data storage.
        /// </summary>
        private readonly IRecordDataStore _folderAggregationDataStorage;

        /// <summary>
        /// Local aggregation statistics inspector helper.
        /// </summary>
        private readonly CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.ILocalAggregationStatsInspector _localAggStatsInspector;
        #endregion

        /// <summary>
        /// The aggregation store is resolved from the service directory rather than passed in. The
        /// inner collector is built over two catalog entries of the cluster, the "Main" and "Local
        /// Aggregation" databases.
        /// </summary>
        public FoldersDataCollector(IClusterController cluster, IRepositoryTree repoTree,IIndependentSitesHelper independentSitesHelper,  ILeafFoldersStatsCache statsCache, CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.ILocalAggregationStatsInspector localAggregationStatsInspector)
        {
            _independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
            _leafFoldersCacheAggregator = statsCache ?? throw new ArgumentNullException(nameof(statsCache));
            _folderAggregationDataStorage = ServiceDirector.GetService<IAggregationDataStore>() ?? throw new ArgumentNullException("IFolderAggregationDataStorage");
            _localAggStatsInspector = localAggregationStatsInspector ?? throw new ArgumentNullException(nameof(localAggregationStatsInspector));

            _dataCollector = new FolderStatsDataCollector(cluster.Cluster.DBCatalog["Main"], 
                                                             cluster.Cluster.DBCatalog["Local Aggregation"]);


            // Default cycle length is five seconds. GetJobInterval reads this property, so
            // assigning FolderAggregationInterval changes the value handed to the base job.
            FolderAggregationInterval = TimeSpan.FromSeconds(5);
            _repoTree = repoTree;
            _clusterController = cluster;
        }

        /// <summary>
        /// The interval between folder aggregation cycles
        /// </summary>
        private TimeSpan _folderAggregationInterval;
        /// <summary>
        /// The interval between folder aggregation cycles
        /// </summary>
        public TimeSpan FolderAggregationInterval
        {
            get { return _folderAggregationInterval; }
            set { _folderAggregationInterval = value; }
        }

        protected override TimeSpan GetJobInterval()
        {
            return FolderAggregationInterval;
        }

        protected override void OnStarting()
        {
            base.OnStarting();
            // The bridge opened here is the one DoJob passes on when it updates folder objects.
            _folderAggregatedDataBridge = _dataCollector.StreamDataSourceUpdatesToFolders();
        }

        protected override void OnStopping()
        {
            base.OnStopping();
            // The null check lets stopping run without a prior start, or run twice. Clearing the
            // field lets a later start open a fresh bridge.
            if (_folderAggregatedDataBridge != null)
            {
                _folderAggregatedDataBridge.Dispose();
                _folderAggregatedDataBridge = null;
            }
        }

        protected override void DoJob(CancellationToken token)
        {
            // The counter is bumped before the try block, so every cycle is counted, including
            // ones that fail or are cancelled.
            _localAggStatsInspector.IncrementFolderAggregationCycles();

            try
            {
                // Asks each node for its FolderStats records stored under the "Local Aggregation"
                // scheme.
                var resource = new ResourceDescriptor("FolderStats", RecordsDBQueryType.Records) { Scheme = "Local Aggregation" };
                // Copies the node list to an array so the parallel loop works over a fixed set of
                // nodes.
                var clusterNodes = _clusterController.Cluster.Nodes.ToArray();
                // A ConcurrentBag is used because the parallel loop bodies add results at the same
                // time.
                var foundStats = new ConcurrentBag<ZalriVioRecordData[]>();
                // Cancellation is checked only here, before any node is queried. Once querying
                // starts, the cycle runs to its end.
                if (token.IsCancellationRequested)
                {
                    return;
                }

                Parallel.ForEach(clusterNodes, node =>
                {
                    try
                    {
                        // Each node has its own try/catch, so a failing node only loses its own
                        // stats and the other nodes still contribute. A null result is skipped.
                        var stats = node.Query(resource);
                        if (stats is not null)
                        {
                            foreach (var stat in stats)
                            {
                                // Stamps every record with the site id of the node that returned
                                // it, so the merged data still shows each record's source site.
                                stat.AddOrUpdateProperty("Sites", node.SiteId);
                            }
                            foundStats.Add(stats);
                        }
                    }
                    catch (Exception ex)
                    {
                        s_logger.Error("Error querying a single node for its folder stats.", ex);
                    }
                });


                // Flattens the per-node arrays into one array. The bag gives no order guarantee,
                // so records from different nodes arrive in arbitrary order.
                var allReceivedStats = foundStats.SelectMany(x => x).ToArray();

                //1. Merge the received stats and update the leaf folders cache.
                var (leafStats, rest,folders) = _dataCollector.MergeStats(allReceivedStats);
                // The cache is updated in every mode, before the mode checks below.
                _leafFoldersCacheAggregator.Update(leafStats, folders);

                //2.1. Persist latest folder agg values received.
                if (_independentSitesHelper.IsIndependentSiteMode)
                {
                    // Leaf stats are saved only in independent-site mode.
                    _folderAggregationDataStorage.SaveRecords(leafStats);
                }

                //2.2. Update the folders from the leaf stats.
                if (_independentSitesHelper.IsGlobalAggregator)
                    return;

                // Reached only when this instance is not the global aggregator. A global
                // aggregator returns after the cache update and any save.
                _dataCollector.UpdateFoldersFromLeafStats( leafStats, _repoTree, _folderAggregatedDataBridge, folders,rest);
            }
            catch (Exception ex)
            {
                // Any failure in merging, caching or saving is logged and swallowed, so DoJob
                // returns normally and the cycle's results are dropped.
                s_logger.Error($"An error occurred while aggregating folder stats from remote nodes", ex);
            }
        }
    }

    public static partial class DataTransformationExtensions
    {
        /// <summary>
        /// Converts list of records into column oriented structure
        /// </summary>
        public static IEnumerable<AggColumn> ListToColumns(this IEnumerable<ZalriVioRecordData> group)
        {
            // Pivots rows into columns keyed by property name, appending values in record order.
            // Example: records {A:1,B:2} and {A:3} give A:[1,3] and B:[2]. Value positions
            // therefore do not line up with record positions when a record lacks a property. Empty
            // input gives no columns.
            var columns = new Dictionary<string, AggColumn>();
            foreach (var record in group)
            {
                foreach (var prop in record.Properties)
                {
                    if (!columns.TryGetValue(prop.PropertyName, out var column))
                    {
                        column = new AggColumn()
                        {
                            Field = prop.PropertyName,
                            Values = new List<object>()
                        };
                        columns[column.Field] = column;
                    }

                    column.Values.Add(prop.Value);
                }
            }

            return columns.Values;
        }

        public static ZalriVioRecordData Reduce(this IEnumerable<ZalriVioRecordData> group, AggMap map, bool completeMandatoryStats = false)
        {
            // The result takes its table name and record id from the first record. The group is
            // enumerated twice, here and in ListToColumns, so a lazy source is evaluated twice.
            ZalriVioRecordData result = new ZalriVioRecordData();

            // copy the table name and record id for folders collection
            var firstRecord = group.FirstOrDefault();
            if (firstRecord != null)
            {
                result.TableName = firstRecord.TableName;
                result.RecordId = firstRecord.RecordId;
            }

            foreach (var column in group.ListToColumns())
            {
                // Whether the field is a counter decides which aggregation branch runs and is also
                // passed to GetAggMethod.
                var isCounter = map.IsCounter(column.Field);
                var aggMethod = map.GetAggMethod(column.Field, isCounter);
                object newPropValue = null;

                if (isCounter)
                {
                    switch (aggMethod)
                    {
                        case AggMethod.Sum:
                        // Avg shares the Sum path, so averages are reduced as plain sums of
                        // CounterStat values.
                        case AggMethod.Avg:
                            newPropValue = column.Cast<CounterStat>().AggSum();
                            break;
                        case AggMethod.Min:
                            newPropValue = column.Cast<CounterStat>().AggMin();
                            break;
                        case AggMethod.MinIgnoringNA:
                            newPropValue = column.Cast<CounterStat>().AggMinIgnoringNA();
                            break;
                        case AggMethod.Max:
                            newPropValue = column.Cast<CounterStat>().AggMax();
                            break;
                        default:
                            // With no recognized method, a counter column keeps its first non-null
                            // value.
                            newPropValue = column.Cast<CounterStat>().Where(v => v != null).FirstOrDefault();
                            break;
                    }
                }
                else
                {
                    switch (aggMethod)
                    {
                        case AggMethod.Sum:
                        case AggMethod.Avg:
                            // Non-counter Sum and Avg still cast the column to CounterStat.
                            newPropValue = column.Cast<CounterStat>().AggSum();
                            break;
                        case AggMethod.Min:
                            // Min and Max compare the values through IComparable.
                            newPropValue = column.Cast<IComparable>().Min();
                            break;
                        case AggMethod.Max:
                            newPropValue = column.Cast<IComparable>().Max();
                            break;
                        case AggMethod.Append:
                            // Joins the non-empty strings with ';'. Example: "a", "", "b" becomes
                            // "a;b".
                            newPropValue = string.Join(";", column.Cast<string>().Where(x => !string.IsNullOrEmpty(x)));
                            break;
                        case AggMethod.DistinctCount:
                            // Splits values that are already ';'-joined and removes duplicates.
                            // Example: "a;b" and "b;c" become "a;b;c".
                            newPropValue = string.Join(";", column.Cast<string>().Where(x => !string.IsNullOrEmpty(x))
                                .SelectMany(x => x.Split(';')).Distinct());
                            break;
                        default:
                            newPropValue = column.Values.Where(p => p != null).FirstOrDefault();
                            break;
                    }
                }

                // A null aggregate is not written, so the property is missing from the result
                // instead of holding null.
                if (newPropValue != null)
                {
                    result.AddOrUpdateProperty(column.Field, newPropValue);
                }
            }

            // Fills only mandatory keys that are still missing, using the map's values. Properties
            // already aggregated are never overwritten.
            if (completeMandatoryStats)
            {
                foreach (var key in map.MandatoryStats.Keys)
                {
                    if (result.Properties.ContainsProperty(key) is false)
                    {
                        result.AddOrUpdateProperty(key, map.MandatoryStats[key]);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Maps each record of a group, reduces the mapped records with the given map and stamps
        /// the group key onto the result through WriteId. The sequence is lazy and runs only when
        /// enumerated.
        /// </summary>
        public static IEnumerable<ZalriVioRecordData> MapToStatsAndReduce<T>(this IEnumerable<IGrouping<string, T>> grouping, Func<T, ZalriVioRecordData> mapper, AggMap reduceLogic) where T : paRecord
        {
            return grouping.Select(group => group.Select(mapper).Reduce(reduceLogic).WriteId(group.Key));
        }

        /// <summary>
        /// Unlike MapToStatsAndReduce, the mapper receives the whole group at once and builds one
        /// record from it.
        /// </summary>
        public static IEnumerable<ZalriVioRecordData> MapToStats<T>(this IEnumerable<IGrouping<string, T>> grouping, Func<IEnumerable<T>, ZalriVioRecordData> mapper) where T : paRecord
        {
            return grouping.Select(group => mapper(group).WriteId(group.Key));
        }

        public static IEnumerable<IGrouping<string, T>> GroupByFolder<T>(this IEnumerable<T> col, string prop) where T : paRecord
        {
            // The key is Convert.ToString of the property value, so records whose value is null
            // all fall into a single empty-string group.
            return col.GroupBy(x => Convert.ToString(x.GetPropertyValue(prop)));
        }

        public static IEnumerable<T> FilterNotNull<T>(this IEnumerable<T> col, string prop) where T : paRecord
        {
            // Drops records whose property converts to a null or empty string. Applying this
            // before GroupByFolder avoids the empty-key group.
            return col.Where(x => !Convert.ToString(x.GetPropertyValue(prop)).IsNullOrEmpty());
        }

        public static Dictionary<TKey, Tuple<T1, T2>> LeftJoin<TKey, T1, T2>(this Dictionary<TKey, T1> left, Dictionary<TKey, T2> right)
        {
            // Keeps every left key and reuses the left dictionary's comparer. A key missing on the
            // right is paired with default(T2).
            var joinedDictionary = new Dictionary<TKey, Tuple<T1, T2>>(left.Comparer);
            foreach (var leftPair in left)
            {
                T2 rightValue = default(T2);
                right.TryGetValue(leftPair.Key, out rightValue);
                joinedDictionary[leftPair.Key] = Tuple.Create(leftPair.Value, rightValue);
            }

            return joinedDictionary;
        }

        public static Dictionary<TKey, T3> LeftJoin<TKey, T1, T2, T3>(this Dictionary<TKey, T1> left, Dictionary<TKey, T2> right, Func<Tuple<T1, T2>, T3> creator, Action<T1> onNoMatch = null)
        {
            var joinedDictionary = new Dictionary<TKey, T3>(left.Comparer);
            foreach (var leftPair in left)
            {
                // Only keys found on both sides reach the output. Unmatched left values are passed
                // to onNoMatch when it is given and are otherwise dropped silently.
                if (right.TryGetValue(leftPair.Key, out var rightValue))
                {
                    joinedDictionary[leftPair.Key] = creator(Tuple.Create(leftPair.Value, rightValue));
                }
                else
                {
                    onNoMatch?.Invoke(leftPair.Value);
                }
            }

            return joinedDictionary;
        }

        public static Dictionary<TKey, T3> Join<TKey, T1, T2, T3>(this Dictionary<TKey, T1> left, Dictionary<TKey, T2> right, Func<Tuple<T1, T2>, T3> creator)
        {
            var joinedDictionary = new Dictionary<TKey, T3>(left.Comparer);
            foreach (var leftPair in left)
            {
                // Every left key is kept. When the right side has no match, creator receives
                // default(T2) as the second item, so creator must handle that value.
                right.TryGetValue(leftPair.Key, out var rightValue);
                joinedDictionary[leftPair.Key] = creator(Tuple.Create(leftPair.Value, rightValue));
            }

            return joinedDictionary;
        }
    }
}
