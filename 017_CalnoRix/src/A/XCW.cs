/*
 * Answers the "list-all" web query with a JSON object. The object packs the cached list of all
 * actions, the builder's last build and update times, and the local node's name.
 */
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ActionsApiHandlers;
using ZalriVio.ClusterMonitor.Shared.DataStructure;

namespace A
{
    class XCW : WebHandlerBase
    {
        private ICacheActionsBuilder _cacheActionsBuilder;
        private readonly string _name;

        public XCW(MonitorCluster cluster) : base(cluster)
        {
            // The node name is read once here and stays fixed for this handler's lifetime.
            _name = cluster.LocalNode.Name;
            _cacheActionsBuilder = new ListAllActionsBuilder();
        }

        public override string WebApiName => "list-all";

        protected override JObject HandleJsonQuery(JObject queryjson)
        {
            return JObject.FromObject(
                new ListAllActionsTuple(
                    _cacheActionsBuilder.ListAll(),
                    _cacheActionsBuilder.LastBuild,
                    _cacheActionsBuilder.LastUpdate,
                    this._name));
        }
    }
}
