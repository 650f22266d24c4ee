/*
 * Creates continual queries. For each query it reads the per-query settings from the format
 * reader: whether to log, the driver id, the retry timeout, the data-loss timeout and the TTL. It
 * then looks up the query's cache and builds a node scaler and a one-shot expiration timer for
 * that query alone. These go into a new ContinualQuery together with the collaborators shared by
 * every query this factory builds. The caller's onExpiration callback is hooked to the timer's
 * Elapsed event and is also passed to the query itself.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation;
using ClusterGateway.ResultCache;
using ClusterGateway.Search;
using ClusterGateway.Model;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
	public class ContinualQueryFactory<TQuery, TRecord> : IContinualQueryFactory<TQuery, TRecord>
	{
		private readonly IContinualQueryFormatReader<TQuery> _queryFormatReader;
		private readonly IResultBuilder<TRecord> _continualQueryResultBuilder;
		private readonly IContinualPartitionFactory<TQuery, TRecord> _continualPartitionFactory;
		private readonly IClusterStateMonitor _clusterStateMonitor;
		private readonly IViewNodeResultsCache<TQuery, TRecord> _resultCache;
		private readonly ILogger _queryLogger;
		private readonly IDriverIDResolver<string> _driverIDResolver;
		/// <summary>
		/// Because the class is generic, each TQuery/TRecord pairing has its own counter, shared by
		/// all factories of that pairing.
		/// </summary>
		private static int _totalCount = 0;

		public ContinualQueryFactory(IContinualQueryFormatReader<TQuery> queryFormatReader,
			IResultBuilder<TRecord> continualQueryResultBuilder,
			IContinualPartitionFactory<TQuery, TRecord> continualPartitionFactory,
			IClusterStateMonitor clusterStateMonitor,
			IViewNodeResultsCache<TQuery, TRecord> resultCache,
			IDriverIDResolver<string> driverIDResolver,
			ILogger queryLogger)
		{
			// When no logger is given, a fallback logger is built with its flag set to false.
			_queryLogger = queryLogger ?? new QueryLogger(log4net.LogManager.GetLogger("ContinualQueryFactory"), false);
			_queryFormatReader = queryFormatReader;
			_continualQueryResultBuilder = continualQueryResultBuilder;
			_continualPartitionFactory = continualPartitionFactory;
			_clusterStateMonitor = clusterStateMonitor;
			_resultCache = resultCache;
			_driverIDResolver = driverIDResolver;
		}

		public int TotalCount => _totalCount;

		public IContinualQuery<TRecord> CreateContinualQuery(TQuery q, Func<Task<QueryResult<TRecord>>> query, Func<string, Task> querySingleNode, string logicalQueryId, Action onExpiration)
		{
			// Interlocked keeps concurrent creations from losing increments. Nothing decrements
			// the counter, so TotalCount counts creations, not live queries.
			Interlocked.Increment(ref _totalCount);
			var shouldReport2Log = _queryFormatReader.ShouldReport2Log(q);
			// Each query gets its own logger, whose reporting flag is read from the query itself.
			var queryLogger = new QueryLogger(log4net.LogManager.GetLogger("ContinualQuery"), shouldReport2Log);
			var cache = _resultCache.TryGetQueryCache(q);
			var driverId = _queryFormatReader.GetDriverId(q);
			var continualQueryData = new ContinualQueryData<TQuery, TRecord>(logicalQueryId, driverId, q, cache, _queryFormatReader, queryLogger);
			var retryTimeout = _queryFormatReader.GetRetryTimeout(q);
			// The scaler's maximum TTL is the data-loss timeout, not the query TTL used for the
			// expiration timer below.
			var maxTtl = _queryFormatReader.ReadDataLossOptions(q).Timeout;
			var dynamicNodeScaler = new DynamicNodeScaler<TQuery, TRecord>(logicalQueryId, retryTimeout, maxTtl, querySingleNode, queryLogger);

			var queryTtl = _queryFormatReader.GetQueryTtl(q);
			// The timer is created stopped and fires only once per start, so starting it is left
			// to the query.
			var expirationTimer = new ExpirationTimer(queryTtl.TotalMilliseconds);
			expirationTimer.Elapsed += (s, e) => onExpiration();

			return new ContinualQuery<TQuery, TRecord>(continualQueryData,
				dynamicNodeScaler,
				_continualPartitionFactory,
				query,
				expirationTimer,
				onExpiration,
				_clusterStateMonitor,
				_continualQueryResultBuilder,
				_driverIDResolver,
				queryLogger);
		}
	}
}
