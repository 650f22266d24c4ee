/*
 * Adapts the cluster query provider's results into the JSON response contracts returned to
 * callers. QueryData and QuerySingleNode each create a QueryResponse with a QueryJsonResponse
 * attached to it. Each then awaits the provider and passes the raw QueryResult to ConvertResult.
 * ConvertResult copies the scalar fields and rebuilds the stats, cache, partial-data, profiling
 * and page objects as contract types. QuerySingleNode turns exceptions into error fields on the
 * response, while exceptions from QueryData reach its caller.
 */
using ClusterGateway.Driver;
using ClusterGateway.Pages;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ProfilingInfo = CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators.ProfilingInfo;


namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    using IPageInfo = ClusterGateway.Pages.IPageInfo;

	public partial class ClusterQueryProviderAdapter 
	{
		/// <summary>
		/// Injected through the constructor and shared by both query methods; the adapter keeps no
		/// other state between calls.
		/// </summary>
		readonly IClusterQueryProvider<QueryParams, ZalriVioRecordData> m_ClusterQueryProvider;
		protected static readonly ILog s_log = LogManager.GetLogger(nameof(ClusterQueryProviderAdapter));

		public ClusterQueryProviderAdapter(IClusterQueryProvider<QueryParams, ZalriVioRecordData> clusterQueryProvider)
		{
			m_ClusterQueryProvider = clusterQueryProvider;
		}

		public async Task<QueryResponse> QueryData(QueryParams queryParams, CancellationToken cancellationToken)
		{
			var retVal = new QueryResponse();
			var response = new QueryJsonResponse();
			retVal.Response = response;

            // Profiling is requested only when the caller set Options.DoProfiling, and a missing
            // Options object counts as false. Exceptions from the provider are not caught here.
            var res = await m_ClusterQueryProvider.Query(queryParams, queryParams.Options?.DoProfiling ?? false, cancellationToken);

			ConvertResult(retVal, response, res);

			return retVal;
		}

		public async Task<QueryResponse> QuerySingleNode(string nodeId, QueryParams queryParams, CancellationToken cancellationToken)
		{
			var retVal = new QueryResponse();
			var response = new QueryJsonResponse();
			retVal.Response = response;

            try
            {
                // Single-node queries never ask for profiling, whatever the options say.
                var res = await m_ClusterQueryProvider.QuerySingleNode(nodeId, queryParams, false, cancellationToken);
                ConvertResult(retVal, response, res);

            }
            catch (CalnoRix.ZalriVio.Client.SecurityPolicy.EvaluationFailedException e)
            {
                response.Success = true;
                response.Error = e.EntryId;
                response.ErrorCode = -1;
            }
            catch (Exception e)
            {
                // Any other failure gives an unsuccessful response whose Error is the exception
                // message, with Dataset and the other result fields left unset.
                response.Success = false;
                response.Error = e.Message;
                response.ErrorCode = -1;
            }
            

            return retVal;
		}

        /// <summary>
        /// Expects retVal.Response to already reference response, as both callers arrange.
        /// CurrentTime is written through retVal.Response, so a response that was never attached
        /// would throw here.
        /// </summary>
        protected void ConvertResult(QueryResponse retVal, QueryJsonResponse response, ClusterGateway.Model.QueryResult<ZalriVioRecordData> res)
        {
            // Stamped with the time of conversion, not the time the provider produced the result.
            retVal.Response.CurrentTime = TimeConvertors.ConvertToEpochTime(DateTime.UtcNow);
            retVal.Dataset = res.Data;

            response.Returned = res.Returned;
            response.Success = res.Success;
            response.Error = res.Error;
            response.ErrorCode = res.ErrorCode;
            // This object and each nested object below are null when their source is null, so
            // consumers must treat them as optional.
            response.Stats = res.Stats != null
                ? new ExecutionStats
                {
                    channels = res.Stats.Channels,
                    collect = res.Stats.Collect,
                    driverTime = res.Stats.DriverTime,
                    nodes = res.Stats.Nodes,
                    searchIni = res.Stats.SearchIni,
                    searchIniNodeAvg = res.Stats.SearchIniNodeAvg,
                    searchIniNodeMax = res.Stats.SearchIniNodeMax,
                    seek = res.Stats.Seek,
                }
                : null;
            
            response.CachedResultsInfo = res.CachedResultsInfo == null
                ? null
                : new CachedDataInfo
                {
                    cachedNodes = res.CachedResultsInfo.CachedNodes,
                    maxAgeInSeconds = res.CachedResultsInfo.MaxAgeInSeconds
                };

            response.RequestId = res.RequestId;

            // The threshold percentage goes through the constructor, and the node counts are set
            // afterwards.
            response.PartialDataError = res.PartialDataError == null
                ? null
                : new PartialDataError(res.PartialDataError._acceptableThresholdCrossedPerc)
                {
                    includedNodes = res.PartialDataError.IncludedNodes,
                    totalNodes = res.PartialDataError.TotalNodes
                };

            response.PartialDataWarning = res.PartialDataWarning == null
                ? null
                : new PartialDataWarning
                {
                    includedNodes = res.PartialDataWarning.IncludedNodes,
                    missingNodes = res.PartialDataWarning.MissingNodes,
                    threshold = res.PartialDataWarning.Threshold,
                    timeout = res.PartialDataWarning.Timeout,
                    totalNodes = res.PartialDataWarning.TotalNodes,
                };

            response.ProfilingInfo = ConvertProfilingInfo(res.ProfilingInfos);

            response.Total = res.Total;
            response.Pages = ConvertPages(res.Pages);
        }

        /// <summary>
        /// Null input gives null and an empty array gives an empty array. Each page's count, offset
        /// and min/max values are evaluated once, during conversion.
        /// </summary>
        private static PageInfoDataContract[] ConvertPages(IPageInfo[] pageInfos)
        {
            if (pageInfos == null)
                return null;

            return pageInfos.Select(x => new PageInfoDataContract
            {
                Node = x.Node,
                QueryCacheId = x.QueryCacheId,
                Count = x.Count(),
                Offset = x.PageOffset(),
                MinValue = x.MinValue(),
                MaxValue = x.MaxValue()
            }).ToArray();
        }

        /// <summary>
        /// Maps each node's timing entry one to one, in order, into the local ProfilingInfo type;
        /// null stays null.
        /// </summary>
        private ProfilingInfo[] ConvertProfilingInfo(ClusterGateway.Model.ProfilingInfo[] res)
        {
            if (res == null)
                return null;

            return res.Select(x => 
            new ProfilingInfo
            {
                Error = x.Error,
                FilterPermissionsTime = x.FilterPermissionsTime,
                GetPermissionsTime = x.GetPermissionsTime,
                NodeId = x.NodeId,
                PagingTime = x.PagingTime,
                RelativeStartAt = x.RelativeStartAt,
                RoundTrip = x.RoundTrip,
                ScannDBTime = x.ScannDBTime,
                ScannedItems = x.ScannedItems,
                ServerProcessing = x.ServerProcessing,
                SortAndFilterTime = x.SortAndFilterTime,
                TotalMatches = x.TotalMatches
            }).ToArray();
        }
    }

}
