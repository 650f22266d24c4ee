/*
 * Abstract base for cluster query providers, holding the monitored cluster and the shared helpers
 * its subclasses use to pick target nodes and shape results. The constructor reads the data-loss
 * policy once, storing the completeness timeout and the acceptable loss percentage, and reports
 * both as a "DataLossConfig" event. Node-selection methods read the cluster's node list at call
 * time. Aggregation-node choice also depends on an independent-sites helper, which is fetched from
 * ServiceDirector the first time it is needed and kept in a field. Error responses and
 * partial-data checks are computed from values the subclass passes in.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Utils;
using FolderTreeSync;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Monitor;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Schema.Serialization;
using System;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public abstract class ClusterDataProvider
    {
        /// <summary>
        /// Static, so every subclass instance logs through the same logger.
        /// </summary>
        protected static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterQueryProvider");
        protected ILog _timingLog = LogManager.GetLogger("QueryTimingLog");

        /// <summary>
        /// Set only in the constructor, from the data-loss policy provider, and left for subclasses
        /// to read.
        /// </summary>
        protected TimeSpan _timeoutForCompleteData { get; set; }
        protected int _acceptibleDataLossPercentage { get; set; }
        private IIndependentSitesHelper _independentSitesHelper;
        protected MonitorCluster _cluster;

        public ClusterDataProvider(MonitorCluster cluster)
        {
            _cluster = cluster;
            var dataLossPolicyRegistryProvider = new DataLossPolicyRegistryProvider();
            _timeoutForCompleteData = dataLossPolicyRegistryProvider.TimeoutForCompleteData;
            _acceptibleDataLossPercentage = dataLossPolicyRegistryProvider.AcceptableDataLossPercentage;

            QueryAPIPerformanceLogger.ReportEvent("DataLossConfig", null, null,
                Tuple.Create("timeoutForCompleteDataInSec", (object)_timeoutForCompleteData.TotalSeconds),
                Tuple.Create("acceptableDataLossPercentage", (object)_acceptibleDataLossPercentage));
        }

        public string LocalNodeID => _cluster.LocalNodeId;
        /// <summary>
        /// The ?? resolves the service only while the field is null, so a null result is looked up
        /// again on the next call rather than cached.
        /// </summary>
        private IIndependentSitesHelper GetIndependentSitesHelper()
        {
            _independentSitesHelper = _independentSitesHelper ?? CalnoRix.Services.ServiceDirector.GetService<IIndependentSitesHelper>();
            return _independentSitesHelper;
        }

        /// <summary>
        /// Returns null when no helper is available, or when independent-site mode is on and the
        /// current site is not global; every other case uses GetFolderAggNode, which returns
        /// String.Empty rather than null when it finds nothing.
        /// </summary>
        public string GetGlobalAggNode(string table)
        {
            var independentSiteHelper = GetIndependentSitesHelper();

            if (independentSiteHelper == null)
                return null;

            if (independentSiteHelper.IsIndependentSiteMode && !independentSiteHelper.CurrentSiteIsGlobal)
            {
                return null;
            }

            return GetFolderAggNode();
        }

        /// <summary>
        /// On a global site in independent-site mode, this returns the site's global aggregator
        /// node. Otherwise it returns the first cluster node whose role includes FolderAggregation.
        /// Any exception, including one raised while reading the helper, is logged and ends in
        /// String.Empty.
        /// </summary>
        public string GetFolderAggNode()
        {
            try
            {
                var independentSiteHelper = GetIndependentSitesHelper();
                if (independentSiteHelper.IsIndependentSiteMode && independentSiteHelper.CurrentSiteIsGlobal)
                {
                    return independentSiteHelper.GetCurrentSiteGlobalAggregatorNode().ID;
                }
                else
                {
                    // return the first folder aggregatior if multiple are running on the same node
                    var node = _cluster.Nodes.ToArray().FirstOrDefault(
                        c => c.Role.HasFlag(global::ZalriVio.ClusterMonitor.Shared.Interfaces.eRole.FolderAggregation));
                    if (node != null)
                    {
                        return node.ID;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Failed to retrieve folder aggregation node", ex);
            }
            return String.Empty;
        }

        /// <summary>
        /// Returns string.Empty both when no node has the incident manager role and when the
        /// matching node's ID is null.
        /// </summary>
        protected string GetCitrixIncidentManagerNodeId()
        {
            // return the first incident manager node if multiple are running on the same node
            var node = _cluster.Nodes.GetNodes().FirstOrDefault(c => c.Role.HasFlag(global::ZalriVio.ClusterMonitor.Shared.Interfaces.eRole.CitrixIncidentManager));
            return node?.ID ?? string.Empty ;
        }

        /// <summary>
        /// The success value is copied as given. An AggregateException replaces Error with one
        /// block per inner exception, joined by a separator line, so two inners give "TypeA -
        /// msgA\r\nstackA" + separator + "TypeB - msgB\r\nstackB". The error event still reports
        /// only the outer message and stack trace.
        /// </summary>
        protected void SetErrorResponse(bool success, Exception exp, string requestId, int errorCode, JsonResponseInfo response)
        {
            log.Error("Failed to process query. Err= " + exp.Message, exp);
            response.Success = success;
            response.Error = exp.Message;
            response.ErrorCode = errorCode;

            if (exp is AggregateException)
            {
                var inner = ((AggregateException)exp).InnerExceptions.ToList();
                response.Error =
                    string.Join("\r\n========================================\r\n",
                        inner.Select((c => c.GetType().Name + " - " + c.Message + "\r\n" + c.StackTrace)));
            }

            QueryAPIPerformanceLogger.ReportError("Error", null, null,
                Tuple.Create("requestId", (object)requestId),
                Tuple.Create("errorMsg", (object)exp.Message),
                Tuple.Create("stackTrace", (object)exp.StackTrace));
        }

        /// <summary>
        /// Percent is the share of nodes missing, as a double. With 10 total and 8 completed it is
        /// 20.0: threshold 10 returns PartialDataError(20.0), while threshold 20 returns null
        /// because the test is strictly greater. With 0 total and 0 completed the value is NaN, the
        /// comparison is false, and null is returned.
        /// </summary>
        protected PartialDataError CheckAcceptibaleDataLossCrossed(int totalNodes, int completedNodes, int threshold)
        {
            PartialDataError partialDataError = null;
            var percent = (totalNodes - completedNodes) * 100.0 / totalNodes;
            if (percent > threshold)
            {
                partialDataError = new PartialDataError(percent);
            }
            return partialDataError;
        }

        /// <summary>
        /// Builds an "eq" predicate on keyName. The property update is always taken for type
        /// string, whatever keyValue's runtime type is.
        /// </summary>
        public static QueryPredicate CreateFilter(string keyName,  Object keyValue)
        {
            var poISeinUp = PropertyUpdateFactory.Default.GetPropertyUpdateByType(typeof(string));
            poISeinUp.PropertyName = keyName;
            poISeinUp.Value = keyValue;
            return new QueryPredicate { Field = poISeinUp, Operator = "eq" };
        }

        /// <summary>
        /// True only when a filter is given and the resolver finds an indexed predicate whose field
        /// descriptor is the primary key; a null filter returns false without consulting the
        /// resolver.
        /// </summary>
        protected bool IsPrimaryKeyQuery(string table, QueryBooleanParams filter)
        {
            bool isPrimaryKey = false;
            if (filter != null)
            {
                ZalriVioFieldDescriptor fieldDescriptor = null;
                if (QueryResourceResolver.FindIndexedPredicate(table, filter, out fieldDescriptor) != null)
                {
                    if (fieldDescriptor.IsPrimaryKey)
                    {
                        isPrimaryKey = true;
                    }
                }
            }
            return isPrimaryKey;
        }

        protected ClusterNode[] GetQueryNodes()
        {
            return _cluster.Nodes.ToArray();
        }

        protected ClusterNode[] GetSiteNodes(string siteId)
        {
            return _cluster.Nodes.GetNodesForSite(siteId).ToArray();
        }

        /// <summary>
        /// Virtual so subclasses can supply the partition another way; the default returns the
        /// Proxy of the node's client for relativeAddr.
        /// </summary>
        protected virtual T GetPartition<T>(ClusterNode n, string relativeAddr)
        {
            return n.GetOrCreateClient<T>(relativeAddr, true).Proxy;
        }

        /// <summary>
        /// Acts only when there is a query and the caller has not already chosen a node. A
        /// "Coordinator" table, matched without regard to case, takes precedence and targets the
        /// coordinator. A query of exactly "Folders" targets the folder aggregation node, which may
        /// be String.Empty. Anything else leaves nodeId untouched.
        /// </summary>
        internal void ResolveQueryNodeId(string jsonQuery, string table, QueryJsonOptions queryOption)
        {
            if (jsonQuery != null && String.IsNullOrEmpty(queryOption.nodeId))
            {
                if (String.Compare(table, "Coordinator", true) == 0)
                {
                    queryOption.nodeId = _cluster.Coordinator.ID;
                }
                else if (jsonQuery == "Folders")
                {
                    queryOption.nodeId = GetFolderAggNode();
                }
            }
        }
    }
}
