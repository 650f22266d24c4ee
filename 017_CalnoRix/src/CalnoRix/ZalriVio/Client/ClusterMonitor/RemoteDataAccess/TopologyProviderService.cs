/*
 * Exposes topology drilldown as a WCF service and also implements the keep-alive interface. The
 * constructor builds one TopologyProvider from the cluster's "Main" database catalog entry and the
 * repository tree service. DescribeTopology passes the drilldown parameters to that provider and
 * copies the result into a TopologyResponse. Exceptions from the drilldown are caught and returned
 * as error entries. SendAck does nothing, and StartCleanupTimers hands back the provider's
 * disposable.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Exceptions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Datastructures;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.Services;
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    /// <summary>
    /// Single instance with multiple concurrency means one object serves all calls in parallel, so
    /// concurrent requests share the same topologyProvider; calls are not marshaled onto a
    /// synchronization context.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class TopologyProviderService : ITopologyService, global::ZalriVio.ClusterMonitor.IKeepAlive
    {
        private readonly TopologyProvider topologyProvider;

        public TopologyProviderService(global::ZalriVio.ClusterMonitor.Shared.DataStructure.MonitorCluster cluster)
        {
            // A null cluster gives a null recordsDB, and both are still passed to
            // TopologyProvider.
            var recordsDB = cluster?.DBCatalog["Main"];
            var repoTree = ServiceDirector.GetService<ISystem>().GetProvider<IRepositoryTree>();
            topologyProvider = new TopologyProvider(cluster, recordsDB, repoTree);
        }

        public TopologyResponse DescribeTopology(DrilldownParams ddParams)
        {
            var response = new TopologyResponse();

            var watch = new Stopwatch();
            watch.Start();
            try
            {
                var drilldownResult = topologyProvider.GetDrilldown(ddParams);
                // A null result leaves the response at its default values.
                if (drilldownResult != null)
                {
                    response.Dataset = drilldownResult.Dataset?.ToArray();
                    response.Errors = drilldownResult.AggregatedErrors;
                    response.ErrorCode = drilldownResult.ErroCode;
                }
            }
            catch (DrilldownException ex)
            {
                response.Dataset = null;
                response.Errors = new[] { new DrilldownErrorInfo { Message = ex.Message, ErrorCode = ex.ErrorCode, NodeId = ex.NodeId } };
                // Elapsed is set only on the two failure paths; a successful response leaves it at
                // its default.
                response.Elapsed = watch.ElapsedMilliseconds;
                response.ErrorCode = ex.ErrorCode;
            }
            catch (Exception ex)
            {
                response.Dataset = null;
                // Other exceptions are reported with error code -1 and no node id.
                response.Errors = new[] { new DrilldownErrorInfo { Message = ex.Message, ErrorCode = -1 } };
                response.Elapsed = watch.ElapsedMilliseconds;
                response.ErrorCode = -1;
            }

            return response;
        }

        public void SendAck() { }

        public IDisposable StartCleanupTimers()
        {
            return topologyProvider?.StartCleanupTimers();
        }
    }
}
