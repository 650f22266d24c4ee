/*
 * Answers the list-actions web query. It reads the JSON into a ListInstructionsRequest and asks
 * the cluster's IClusterActionProvider for the instructions of the requested table. It then
 * filters and projects them, returning one flat actions array, or the same actions grouped by
 * category when the user input's group flag is true.
 */
using System.Linq;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class ListActionsWebHandler : WebHandlerBase
    {
        public ListActionsWebHandler(MonitorCluster cluster)
            : base(cluster)
        {
        }

        public override string WebApiName
        {
            get
            {
                return "list-actions";
            }
        }

        protected override JObject HandleJsonQuery(JObject queryjson)
        {
            var request = ((JToken)queryjson).ToObject<ListInstructionsRequest>();

            string table = request.table;
            bool? isSba = request.isSba;

            var actionProvider = _cluster.Controller.FindComponent<IClusterActionProvider>();
            var instructions = actionProvider.GetInstructions(table);

            JToken userInput = JToken.FromObject(request.userInput);

            // Keeps only browsable instructions, and an SBA one also needs SBA.IsDownloadedAndUsed
            // for its ID. When isSba is set, only instructions whose IsSBA equals it stay: null
            // keeps both kinds, true keeps only SBA ones and false keeps only the others.
            var result = instructions
                .Where(ca => 
                    ca.Browsable &&
                    (!ca.IsSBA || SBA.IsDownloadedAndUsed(ca.ID)) && 
                    (!isSba.HasValue || (ca.IsSBA == isSba.Value)))
                .Select(ca => new { id = ca.ID, title = ca.Title, description = ca.Description, category = ca.ActionCategory, isSba = ca.IsSBA })
                .ToArray();

            // A missing group key gives the flat list. For example, categories A, B, A give two
            // groups, A holding two actions, and each inner action drops category because it is
            // the group key.
            if (userInput["group"] != null && userInput["group"].ToObject<bool>())
            {
                return JObject.FromObject(new { groups = result.GroupBy(ca => ca.category).Select(cfe => new {category = cfe.Key, actions = cfe.Select(ca => new {id = ca.id, title = ca.title, description = ca.description, isSba = ca.isSba}).ToArray()}).ToArray() });
            }
            else
            {
                return JObject.FromObject(new { actions = result });

            }
        }
    }
}
