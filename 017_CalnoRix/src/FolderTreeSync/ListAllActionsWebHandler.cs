/*
 * Serves the list-all web API. It ignores the query body and returns every action from a
 * ListAllActionsBuilder created for this handler, plus that builder's last build and update times
 * and the local node name read once at construction.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ActionsApiHandlers;
namespace FolderTreeSync
{
    internal class ListAllActionsWebHandler : WebHandlerBase
    {
        private ICacheActionsBuilder _actionsBuilder;
        private readonly string _siteName;

        public ListAllActionsWebHandler(MonitorCluster cluster)
            : base(cluster)
        {
            _siteName = cluster.LocalNode.Name;

            _actionsBuilder = new ListAllActionsBuilder();
        }

        public override string WebApiName
        {
            get
            {
                return "list-all";
            }
        }

        protected override JObject HandleJsonQuery(JObject queryjson)
        {
            // lastBuild and lastUpdate are the SBA builder's times, since ListAllActionsBuilder
            // takes both from it.
            return JObject.FromObject(new {
                actions = _actionsBuilder.ListAll(),
                lastBuild = _actionsBuilder.LastBuild,
                lastUpdate = _actionsBuilder.LastUpdate,
                siteName = _siteName
            });
        }
    }
}
