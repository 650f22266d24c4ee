/*
 * Builds the query machinery that cluster factories share: a gateway provider for ordinary queries
 * and a continual-query pipeline made of a mediator, a runners manager, a driver manager, a
 * provider and a result cache. InitClusterQueryProvider is the entry point. It creates one ID
 * generator, one record writer, one set of data-loss options and one driver ID provider, and hands
 * those same instances to both pipelines. The runners and driver managers are also published
 * through ServiceDirector, and a stats model reads them. Derived factories then pass the protected
 * fields on to their components.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using System;
using System.Linq;
using System.Reflection;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.TokenGenerator;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Presets;
using CalnoRix.MasterLib;
using CalnoRix.ZalriVio.Stats;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using System.Threading;
using System.Linq.Expressions;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// Every protected field stays null until InitClusterQueryProvider has run, so derived classes
    /// must not read the fields before that point.
    /// </summary>
    public abstract class ClusterLayerBase : ClusterFactory
    {
        /// <summary>
        /// Built by InitGatewayClusterQueryProvider from a plain PartitionFactory and
        /// QueryFormatReader rather than the continual ones.
        /// </summary>
        protected ClusterGateway.Driver.ClusterQueryProvider<QueryParams, CalnoRix.ZalriVio.Schema.ZalriVioRecordData> _gatewayClusterQueryProvider;

        #region ContinualQuery

        /// <summary>
        /// Holds the ContinualClusterQueryMediator returned by the private overload, which is what
        /// the view node role activator later receives.
        /// </summary>
        protected CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.IClusterContinualQueryProvider _continualQueryClusterQueryMediator;
        protected CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.ContinualQueryRunnersManager _continualQueryRunnersManager;
        protected CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.ContinualQueryDriverManager _continualQueryDriverManager;

        /// <summary>
        /// This provider gets its own cache instance, separate from _continualQueryCache, although
        /// both caches are built on the same continual format reader.
        /// </summary>
        protected ClusterGateway.Driver.ClusterQueryProvider<QueryParams, CalnoRix.ZalriVio.Schema.ZalriVioRecordData> _continualClusterQueryProvider;
        /// <summary>
        /// Handed to ContinualQueryFactory, so results cached by continual queries end up here
        /// rather than in the provider's cache.
        /// </summary>
        protected ClusterGateway.ResultCache.ViewNodeResultsCache<QueryParams, CalnoRix.ZalriVio.Schema.ZalriVioRecordData> _continualQueryCache;

        #endregion ContinualQuery

        protected ClusterLayerBase()
        {
        }

        /// <summary>
        /// The continual setup also builds the gateway provider, so this one call fills every
        /// protected field.
        /// </summary>
        protected override void InitClusterQueryProvider(MonitorCluster monitorCluster)
        {
            InitContinualQueryMediator(monitorCluster);
        }

        /// <summary>
        /// Left empty, so no view node role activator is registered unless a derived class
        /// overrides this.
        /// </summary>
        protected override void RegisterViewNodeRoleActivator(IClusterController controller, ISystem engine)
        {
        }

        #region ContinualQuery

        /// <summary>
        /// The mediator is built first, which assigns the runners manager, the driver manager and
        /// the caches; the gateway provider is built second from the same shared generator, writer,
        /// options and driver ID provider.
        /// </summary>
        private void InitContinualQueryMediator(MonitorCluster monitorCluster)
        {
            var queryIDGenerator = new QueryHashIDGenerator(new QueryIDGenerator());
            var recordWriter = new RecordWriter();
            var dataLossProvider = new DataLossPolicyRegistryProvider();

            // The percentage and timeout are read once from the registry provider, and the
            // resulting options object is shared by both format readers.
            var gatewayDataLossPolicyRegistry = new ClusterGateway.Format.DataLossOptions
            {
                DataLossPerc = dataLossProvider.AcceptableDataLossPercentage,
                Timeout = dataLossProvider.TimeoutForCompleteData
            };
            DriverIDProvider driverIDProvider = new DriverIDProvider();

            _continualQueryClusterQueryMediator = InitContinualQueryMediator(monitorCluster, gatewayDataLossPolicyRegistry, queryIDGenerator, recordWriter, driverIDProvider);
            _gatewayClusterQueryProvider = InitGatewayClusterQueryProvider(monitorCluster, gatewayDataLossPolicyRegistry, queryIDGenerator, recordWriter, driverIDProvider);
        }

        /// <summary>
        /// The runners manager and driver manager are registered with ServiceDirector before the
        /// mediator exists, and the stats are registered only after both fields are assigned.
        /// </summary>
        private ContinualClusterQueryMediator InitContinualQueryMediator(
            MonitorCluster monitorCluster,
            ClusterGateway.Format.DataLossOptions gatewayDataLossPolicyRegistry, QueryHashIDGenerator queryIDGenerator,
            RecordWriter recordWriter, DriverIDProvider driverIDProvider)
        {
            var queryLogger = new QueryLogger(LogManager.GetLogger("ContinualClusterQueryProvider"), true);
            var queryTokenGenerator = new QueryTokenGenerator();

            // The same two-minute TimeSpan is passed here and to the gateway's QueryFormatReader.
            var continualQueryFormatReader = new ContinualQueryFormatReader(gatewayDataLossPolicyRegistry, TimeSpan.FromMinutes(2), queryIDGenerator);
            _continualQueryCache = new ClusterGateway.ResultCache.ViewNodeResultsCache<QueryParams, CalnoRix.ZalriVio.Schema.ZalriVioRecordData>(continualQueryFormatReader);
            var continualPartitionFactory = new ContinualPartitionFactory(monitorCluster, null);

            // The lambda reads monitorCluster.LocalNodeId on each call, so it sees the current
            // node ID rather than a value captured at construction.
            this._continualQueryRunnersManager = new CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.ContinualQueryRunnersManager(continualPartitionFactory, () => { return monitorCluster.LocalNodeId; }, driverIDProvider, new QueryLogger(LogManager.GetLogger("ContinualQueryRunnersManager"), true));
            ServiceDirector.SetService<IContinualQueryRunnersManager>(_continualQueryRunnersManager);

            var continualQueryFormatWriter = new ContinualQueryResultBuilder<CalnoRix.ZalriVio.Schema.ZalriVioRecordData>(recordWriter, queryTokenGenerator);
            IClusterStateMonitor clusterStateMonitor = new ClusterStateMonitor(monitorCluster);
            // Init runs before the monitor is handed to the factory, so the factory receives an
            // initialized monitor.
            clusterStateMonitor.Init();
            var continualQueryFactory = new ContinualQueryFactory<QueryParams, CalnoRix.ZalriVio.Schema.ZalriVioRecordData>(continualQueryFormatReader, continualQueryFormatWriter, continualPartitionFactory, clusterStateMonitor, _continualQueryCache, driverIDProvider, new QueryLogger(LogManager.GetLogger("ContinualQueryFactory"), true));
            this._continualQueryDriverManager = new ContinualQueryDriverManager(continualPartitionFactory, continualQueryFactory, null);
            ServiceDirector.SetService<IContinualQueryDriverManager<QueryParams, CalnoRix.ZalriVio.Schema.ZalriVioRecordData>>(_continualQueryDriverManager);

            // A fresh cache, deliberately not _continualQueryCache, backs the continual provider.
            ClusterGateway.ResultCache.ViewNodeResultsCache<QueryParams, CalnoRix.ZalriVio.Schema.ZalriVioRecordData> cache = new ClusterGateway.ResultCache.ViewNodeResultsCache<QueryParams, CalnoRix.ZalriVio.Schema.ZalriVioRecordData>(continualQueryFormatReader);
            _continualClusterQueryProvider = new ClusterGateway.Driver.ClusterQueryProvider<QueryParams, CalnoRix.ZalriVio.Schema.ZalriVioRecordData>(queryLogger, continualPartitionFactory, continualQueryFormatReader, recordWriter, driverIDProvider, cache);

            // The stat lambdas read the manager fields each time they are sampled, so they report
            // whatever managers the fields hold at that moment.
            InitializeContinualQueryStatistics();

            return new ContinualClusterQueryMediator(() => { return monitorCluster.LocalNodeId; }, _continualClusterQueryProvider, _continualQueryDriverManager, queryIDGenerator, queryTokenGenerator, continualPartitionFactory, null);
        }

        void InitializeContinualQueryStatistics()
        {
            // Continual queries stats
            var continualQueryStatModel = new ModelBuilder<object>().Module("continualQuery")
                .AppendKeyValue<int>("liveRunnersCount", model => _continualQueryRunnersManager.Count)
                .AppendKeyValue<double>("liveRunnersDuration", model => _continualQueryRunnersManager.LiveRunnersDuration)
                .AppendKeyValue<int>("liveQueryCount", model => _continualQueryDriverManager.Count)
                .AppendKeyValue<double>("liveQueryDuration", model => _continualQueryDriverManager.LiveQueriesDuration).BuildStatModel();
            // When GetController returns null, the stats model is built but never registered, and
            // no error is raised.
            var controller = StatsController.GetController();
            controller?.AddStat(continualQueryStatModel);
        }

        #endregion ContinualQuery

        /// <summary>
        /// Static and self-contained, it uses its own PartitionFactory, logger, format reader and
        /// cache, and shares only the arguments passed in with the continual pipeline.
        /// </summary>
        private static ClusterGateway.Driver.ClusterQueryProvider<QueryParams, CalnoRix.ZalriVio.Schema.ZalriVioRecordData> InitGatewayClusterQueryProvider(IMonitorCluster monitorCluster,
            ClusterGateway.Format.DataLossOptions gatewayDataLossPolicyRegistry, QueryHashIDGenerator queryIDGenerator,
            RecordWriter recordWriter, ClusterGateway.ResultCache.IDriverIDResolver<string> driverIDProvider)
        {
            var partitionFactory = new PartitionFactory(monitorCluster, null);
            var queryLogger = new QueryLogger(LogManager.GetLogger("ClusterQueryProvider"), true);

            var queryFormatReader = new QueryFormatReader(gatewayDataLossPolicyRegistry, TimeSpan.FromMinutes(2), queryIDGenerator);
            return new ClusterGateway.Driver.ClusterQueryProvider<QueryParams, CalnoRix.ZalriVio.Schema.ZalriVioRecordData>(queryLogger, partitionFactory, queryFormatReader, recordWriter, driverIDProvider, new ClusterGateway.ResultCache.ViewNodeResultsCache<QueryParams, CalnoRix.ZalriVio.Schema.ZalriVioRecordData>(queryFormatReader));
        }
    }
}
