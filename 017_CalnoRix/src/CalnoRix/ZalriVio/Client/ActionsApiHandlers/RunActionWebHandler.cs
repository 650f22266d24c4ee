/*
 * Serves the "run-action" web API by running the action synchronously through the cluster's action
 * provider. It reuses the request handling of RunActionAsyncWebHandler and passes null as that
 * base class's fourth constructor argument. UpdateResponse writes the whole execution status under
 * the "subjects" key.
 */
using Castle.Core.Internal;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Client.ScriptBasedActions;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.SBA;
using static CalnoRix.Extentions;
using System.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
	public class RunActionWebHandler : RunActionAsyncWebHandler
	{
		public RunActionWebHandler(MonitorCluster cluster, IPresetResolver presetResolver, ICredentialExtractor credentialExtractor,
			IIndependentSitesHelper independentSitesHelper) : 
			base(cluster, presetResolver, credentialExtractor, null, independentSitesHelper)
		{
		}

		public override string WebApiName => "run-action";
		
		protected override ExecutionStatus ExecuteRequest(CreateActionRequest actionRequest)
		{
			// The provider is looked up from the cluster controller on every request.
			return _cluster.Controller.FindComponent<IClusterActionProvider>().ExecuteAction(actionRequest);
		}

		protected override void UpdateResponse(ExecutionStatus status, JObject obj)
		{
			// The status must be an ExecuteActionStatus, or this cast throws InvalidCastException.
			var exStatus = (ExecuteActionStatus)status;
			var subjects = exStatus.Items;
			var subjectsWithError = System.Array.FindAll(subjects, si => !si.Started);

			string actionError = string.Join(",", subjectsWithError.Select(s=>s.ErrorMessage).ToHashSet());
			obj["subjects"] = JToken.FromObject(exStatus);
		}
	}
}
