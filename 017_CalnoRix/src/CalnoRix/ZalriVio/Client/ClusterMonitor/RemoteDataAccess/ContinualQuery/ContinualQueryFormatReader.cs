/*
 * Reads continual-query settings from QueryParams, on top of the base QueryFormatReader. Each
 * getter looks at Options.ContinualQueryOptions. If those options are missing or the value is zero
 * or negative, it falls back to a fresh ContinualQueryOptions instance. A positive value is
 * converted from seconds to a TimeSpan.
 */
using ClusterGateway.Format;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation;
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    using DataLossOptions = ClusterGateway.Format.DataLossOptions;
    public class ContinualQueryFormatReader : QueryFormatReader, IContinualQueryFormatReader<QueryParams>
    {
        /// <summary>
        /// Assigned to DataLossPerc in ReadDataLossOptions, so every query read here gets this
        /// percentage whatever it asks for.
        /// </summary>
        public const int AcceptableDataLossPercentage = 100;

        /// <summary>
        /// Supplies the fallback ttlSeconds, retrySeconds and maxCacheAgeInSeconds when a query
        /// gives none or a non-positive one.
        /// </summary>
        private readonly ContinualQueryOptions _defaultContinualQueryOptions = new ContinualQueryOptions();

        public ContinualQueryFormatReader(DataLossOptions defaultDataLossOptions, TimeSpan defaultCacheMaxAge, IIDGenerator<QueryParams, string> idGenerator) 
            : base(defaultDataLossOptions, defaultCacheMaxAge, idGenerator)
        {
        }

        public TimeSpan GetQueryTtl(QueryParams queryParams)
        {
            // A ttlSeconds of 0 or less counts as unset, so ttlSeconds = -5 yields the default TTL
            // rather than a negative span.
            if (queryParams.Options?.ContinualQueryOptions == null || queryParams.Options.ContinualQueryOptions.ttlSeconds <= 0)
                return TimeSpan.FromSeconds(_defaultContinualQueryOptions.ttlSeconds);

            return TimeSpan.FromSeconds(queryParams.Options.ContinualQueryOptions.ttlSeconds);
        }

        public TimeSpan GetRetryTimeout(QueryParams query)
        {
            if (query.Options?.ContinualQueryOptions == null || query.Options.ContinualQueryOptions.retrySeconds <= 0)
                return TimeSpan.FromSeconds(_defaultContinualQueryOptions.retrySeconds);

            return TimeSpan.FromSeconds(query.Options.ContinualQueryOptions.retrySeconds);
        }

        public string GetDriverId(QueryParams query)
        {
            return query.Options?.ContinualQueryOptions?.driverId;
        }

        /// <summary>
        /// Determines whether log should include profiling info.
        /// </summary>
        public bool ShouldReport2Log(QueryParams query)
        {
            var ret = query.Options?.DoProfiling ?? false;
            return ret;
        }

        public string GetPartitionId(QueryParams query)
        {
            return query.PartitionID;
        }

        public override TimeSpan GetMaxCacheAge(QueryParams q)
        {
            // The base reader decides only when continual options are absent, including a null q.
            // With them present, a non-positive maxCacheAgeInSeconds falls back to the default.
            if (q?.Options?.ContinualQueryOptions == null)
                return base.GetMaxCacheAge(q);

            if (q.Options.ContinualQueryOptions.maxCacheAgeInSeconds <= 0) 
                return TimeSpan.FromSeconds(_defaultContinualQueryOptions.maxCacheAgeInSeconds);
            
            return TimeSpan.FromSeconds(q.Options.ContinualQueryOptions.maxCacheAgeInSeconds);
        }

        public override DataLossOptions ReadDataLossOptions(QueryParams q)
        {
            // The timeout comes straight from ttlSeconds without the fallback GetQueryTtl applies,
            // so ttlSeconds = 0 gives a zero Timeout. The query must carry ContinualQueryOptions,
            // since they are read without null checks.
            var ret = new DataLossOptions()
            {
                Timeout = TimeSpan.FromSeconds(q.Options.ContinualQueryOptions.ttlSeconds),
                DataLossPerc = AcceptableDataLossPercentage
            };
            
            return ret;
        }
    }

}
