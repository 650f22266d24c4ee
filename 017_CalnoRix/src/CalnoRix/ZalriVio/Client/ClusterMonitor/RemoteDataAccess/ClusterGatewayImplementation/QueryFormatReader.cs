/*
 * Reads gateway query settings out of QueryParams: sorting, paging, export, single-node routing,
 * data-loss tolerance, cache id and maximum cache age, sub-driver mode and continual-query
 * detection. Defaults passed to the constructor are used when a query leaves data loss or cache
 * age unset. MarkAsSingleNode is the only method here that changes the query, and SinglePartition
 * reads the flag it sets.
 */
using System;
using System.Linq;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery;
using CalnoRix.ZalriVio.Schema;
using GatewayDataLossOptions = ClusterGateway.Format.DataLossOptions;
using GatewaySortBy = ClusterGateway.Format.SortBy;
using GatewaySubDriverMode = ClusterGateway.Format.SubDriverMode;
using GatewayQueryFormatReader = ClusterGateway.Format.IQueryFormatReader<CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.QueryParams>;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation
{
    public class QueryFormatReader : GatewayQueryFormatReader
    {
        private readonly GatewayDataLossOptions defaultDataLossOptions;
        private readonly TimeSpan defaultCacheMaxAge;
        private readonly IIDGenerator<QueryParams, string> queryIDGenerator;

        public QueryFormatReader(GatewayDataLossOptions defaultDataLossOptions, TimeSpan defaultCacheMaxAge, IIDGenerator<QueryParams, string> queryIDGenerator)
        {
            this.defaultDataLossOptions = defaultDataLossOptions;
            // A zero or negative default cache age is replaced with two minutes, so the stored
            // default is always positive.
            if (defaultCacheMaxAge <= TimeSpan.Zero)
            {
                defaultCacheMaxAge = TimeSpan.FromMinutes(2);
            }
            this.defaultCacheMaxAge = defaultCacheMaxAge;
            this.queryIDGenerator = queryIDGenerator;
        }

        /// <summary>
        /// Only the first sort entry is used. A null or empty Sort list gives ascending "objectId",
        /// and any direction other than Desc maps to ascending.
        /// </summary>
        public GatewaySortBy GetSortByPolicy(QueryParams query)
        {
            var sortParams = query.Sort?.FirstOrDefault();
            if (sortParams == null)
            {
                return new GatewaySortBy
                {
                    Field = "objectId",
                    Descending = false
                };
            }
            return new GatewaySortBy
            {
                Field = sortParams.FieldName,
                Descending = sortParams.SortDirection == QuerySortDirection.Desc
            };
        }

        /// <summary>
        /// A missing Page falls back to QueryPageParams.Default. Unlike GetQuerySize, this method
        /// dereferences the query itself, so a null query throws here.
        /// </summary>
        public int GetQueryOffset(QueryParams query)
        {
            return (query.Page ?? QueryPageParams.Default).Offset;
        }

        public int GetQuerySize(QueryParams query)
        {
            // Returns a page size of 10 when the query or its Page is null.
            return query?.Page?.PageSize ?? 10;
        }

        public bool IsExport(QueryParams q)
        {
            return q.Page?.TakeAll ?? false;
        }

        /// <summary>
        /// Returns true only when a filter exists, the resolver finds an indexed predicate for the
        /// table and that predicate's field descriptor is a primary key.
        /// </summary>
        public bool IsPrimaryKeyCondition(QueryParams q)
        {
            var isPrimaryKeyCondition = false;

            if (q.Filter != null)
            {
                ZalriVioFieldDescriptor cucolobj;
                var filtercol = QueryResourceResolver.FindIndexedPredicate(q.Table, q.Filter, out cucolobj);

                if (filtercol != null && cucolobj.IsPrimaryKey)
                {
                    isPrimaryKeyCondition = true;
                }
            }

            return isPrimaryKeyCondition;
        }

        /// <summary>
        /// Changes and returns the same instance, creating Options first if the query has none.
        /// </summary>
        public QueryParams MarkAsSingleNode(QueryParams query)
        {
            query.Options = query.Options ?? new QueryOptions();
            query.Options.SingleNodeQuery = true;
            return query;
        }

        /// <summary>
        /// Per-query values replace the defaults only when Timeout is positive. For example,
        /// Timeout 30 gives a 30-second timeout together with that query's Threshold, while Timeout
        /// 0 keeps the defaults even if a Threshold is set.
        /// </summary>
        public virtual GatewayDataLossOptions ReadDataLossOptions(QueryParams q)
        {
            var res = this.defaultDataLossOptions;
		
            if (q.DataLoss != null)
            {
                if (q.DataLoss.Timeout > 0)
                {
                    res = new GatewayDataLossOptions
                    {
                        Timeout = TimeSpan.FromSeconds(q.DataLoss.Timeout),
                        DataLossPerc = q.DataLoss.Threshold
                    };
                }
            }
            return res;
        }

        public string ReadExpectedPartition(QueryParams q)
        {
            return q.ExptectedNode;
        }

        /// <summary>
        /// The cache identifier comes from the injected generator.
        /// </summary>
        public string ReadQueryCacheIdentifier(QueryParams q)
        {
            return this.queryIDGenerator.Create(q);
        }

        public bool SinglePartition(QueryParams query)
        {
            return query.Options?.SingleNodeQuery ?? false;
        }

        public string GetRequestId(QueryParams q)
        {
            return q.requestId;
        }

        /// <summary>
        /// Maps each local sub-driver mode to the gateway mode of the same name. Any other value
        /// throws NotSupportedException.
        /// </summary>
        public GatewaySubDriverMode GetSubDriverMode(QueryParams q)
        {
            switch (q.SubDriverMode)
            {
                case SubDriverMode.None:
                    return GatewaySubDriverMode.None;
                case SubDriverMode.NonSubDriver:
                    return GatewaySubDriverMode.NonSubDriver;
                case SubDriverMode.SubDriverQuery:
                    return GatewaySubDriverMode.SubDriverQuery;
                case SubDriverMode.SubDriverQuerySingleNode:
                    return GatewaySubDriverMode.SubDriverQuerySingleNode;
                default:
                    throw new NotSupportedException(string.Format("SubDriver mode is not supported: {0}", q.SubDriverMode));
            }
        }

        /// <summary>
        /// For example, maxCacheAgeInSeconds 90 gives 90 seconds. A value of zero or less, or a
        /// null query or Options, gives the constructor default.
        /// </summary>
        public virtual TimeSpan GetMaxCacheAge(QueryParams q)
        {
            if (q?.Options?.maxCacheAgeInSeconds > 0)
            {
                return TimeSpan.FromSeconds(q.Options.maxCacheAgeInSeconds);
            }
            return this.defaultCacheMaxAge;
        }

        /// <summary>
        /// A query counts as continual whenever ContinualQueryOptions is set, whatever it contains.
        /// </summary>
        public bool IsContinualQuery(QueryParams query)
        {
            return query.Options?.ContinualQueryOptions != null;
        }

        public bool IncludeNodeId(QueryParams q)
        {
            return q?.IncludeNodeId ?? false;
        }
    }
}
