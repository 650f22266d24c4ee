/*
 * Wraps cluster query results in a QueryResponse whose Response is a QueryJsonResponse, which
 * ConvertResult fills from the provider's result. QueryJson lets any exception from the provider
 * propagate. QuerySingleNodeJson turns every exception, cancellation included, into error fields
 * on the returned response.
 */
using ClusterGateway.Model;
using ZalriVio.WebSocket;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ControlModels;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.UMPrivateCloud.UMCloudService.Lib.DataContracts.R18Models;
using CalnoRix.UMPrivateCloud.UMCloudService.Lib.DataContracts.VDIData;
using System;
using System.Threading;
using System.Threading.Tasks;
using static CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.WebSocketQueryProvider;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public partial class ClusterQueryProviderAdapter
    {
        public async Task<QueryResponse> QueryJson(QueryJsonRequest request, CancellationToken cancellationToken)
        {
            QueryResponse resposne = new QueryResponse();
            QueryJsonResponse result = new QueryJsonResponse();
            resposne.Response = result;

            // Profiling is off when the request carries no Options.
            var queryResult = await _clusterQueryProvider.Query(request, request.Options?.DoProfiling ?? false, cancellationToken);

            ConvertResult(resposne, result, queryResult);

            return resposne;
        }

        public async Task<QueryResponse> QuerySingleNodeJson(QueryJsonRequest request, CancellationToken cancellationToken, Func<QueryResult<dynamic>, cvRecord> convertFunc)
        {
            QueryResponse resposne = new QueryResponse();
            QueryJsonResponse result = new QueryJsonResponse();
            resposne.Response = result;

            try
            {
                // Profiling is always off here, and convertFunc is passed through to the provider
                // to turn each node result into a record.
                var queryResult = await _clusterQueryProvider.QuerySingleNode(request, cancellationToken, false, convertFunc);

                ConvertResult(resposne, result, queryResult);
            } 
            catch (EvaluationFailedException ex) 
            {
                // An evaluation failure is reported as Success true, with the failing entry id in
                // Error and ErrorCode -1, so Success alone does not tell it apart from a normal
                // result.
                result.Success = true;
                result.Error = ex.EntryId;
                result.ErrorCode = -1;
            }
            catch (Exception ex)
            {
                // Any other exception, OperationCanceledException included, is caught here, so
                // this method returns a response instead of throwing.
                result.Success = false;
                result.Error = ex.Message;
                result.ErrorCode = -1;
            }

            return resposne;
        }


    }
}
