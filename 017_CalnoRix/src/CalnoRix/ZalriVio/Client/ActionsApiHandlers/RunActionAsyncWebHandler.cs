/*
 * Handles the run-action-async web API by plugging into the generic action-execution base. The
 * constructor supplies the run-action validator chain and a request converter. The overridden
 * hooks report request receipt and execution start, start the action asynchronously through the
 * cluster's IClusterActionProvider, and copy the returned status into the JSON response.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.TelemetryReportHelper.DataStructure;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class RunActionAsyncWebHandler : ActionExecutionWebHandlerBase<RunActionRequest, CreateActionRequest>
    {
        private readonly IVisibleSiteNodesProvider _visibleSiteNodesProvider;

        /// <summary>
        /// The converter receives the preset resolver, the credential extractor, the
        /// independent-sites helper and the local node's SiteId, which is read from the cluster
        /// once here.
        /// </summary>
        public RunActionAsyncWebHandler(MonitorCluster cluster, IPresetResolver presetResolver, ICredentialExtractor credentialExtractor, IVisibleSiteNodesProvider visibleSiteNodesProvider, IIndependentSitesHelper independentSitesHelper)
            :base(cluster, new RunActionRequestValidators(), 
                  new ActionRequestConverter(presetResolver, credentialExtractor, cluster.LocalNode.SiteId, independentSitesHelper))
        {
            _visibleSiteNodesProvider = visibleSiteNodesProvider;
        }

        public override string WebApiName => "run-action-async";

        protected override void ReportRequestReceived(ActionRequestCorrelationInfo identifiers, RunActionRequest req)
        {
            // Reports the raw request fields with state SUCCESS. Upn and Email use
            // null-conditional access, so a request without headers or user data reports them as
            // null instead of throwing.
            _reportHelper.ReportRequestReceived(new ReportRequestReceivedParameters()
            {
                Identifiers = identifiers,
                EventName = "RequestReceived",
                Message="Request Received",
                NotificationUrl = req.notificationCallback, 
                InstructionId = req.inst,
                Table = req.table,
                RecordIds = req.records,
                UserInput = req.userInput,
                State = ExecuteActionStatusCodes.SUCCESS,
                Upn = req.headers?.user?.upn,
                Email = req.headers?.user?.email
            });
        }

        protected override void ReportExecutionStart(ActionRequestCorrelationInfo identifiers, ConvertRequestResult<CreateActionRequest> convertRequestResult, RunActionRequest req)
        {
            // Skipped when no report helper is set. Credentials come from the converted request's
            // parameters and are null when ActionRequest or RequestParams is missing.
            _reportHelper?.ReportEvent(new ReportEventParameters()
            {
                EventName = "RunActions",
                Message = "ExecuteActionAsync started",
                Identifiers = identifiers,
                CredentialsInfo = convertRequestResult.ActionRequest?.RequestParams?.Credentials,
                State = ExecuteActionStatusCodes.SUCCESS,
                InstructionName = convertRequestResult?.InstructionName
            });
        }

        protected override ExecutionStatus ExecuteRequest(CreateActionRequest actionRequest)
        {
            // Looks up the action provider on every call and passes null as the second argument of
            // ExecuteActionAsync.
            return _cluster.Controller.FindComponent<IClusterActionProvider>().ExecuteActionAsync(actionRequest, null); 
        }

        protected override void UpdateResponse(ExecutionStatus status, JObject jObject)
        {
            // The cast assumes the status is an AsyncExecuteActionStatus; any other
            // ExecutionStatus type throws InvalidCastException here.
            AsyncExecuteActionStatus asyncExecuteActionStatus = (AsyncExecuteActionStatus)status;
            jObject["status"] = JToken.FromObject(asyncExecuteActionStatus.Status);
        }
    }
}
