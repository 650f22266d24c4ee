/*
 * Runs one drilldown query against one node's topology service and keeps the response for later
 * reading. The constructor stores the query and service. InitializeSearch then calls
 * DescribeTopology, logs how long the call took, and copies the response into Data, Count,
 * ErrorCode, InternalErrors, PartitionId and InitializationDuration. Until InitializeSearch has
 * run with a non-null response, Data stays null and Count stays 0. AppendNodeId is meant to run
 * after that, since it only touches records already in Data.
 */
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Datastructures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators
{
    public class TopologyNodeIterator : INodeIterator, IEquatable<TopologyNodeIterator>
    {
        private readonly ITopologyService _partition;
        private DrilldownParams query;
        private string _partitionId;
        private string _nodeId;
        private string _nodeName;
        private double _initializationDuration;
        private IEnumerable<EntityRecordData> _data;
        private DrilldownErrorInfo[] _internalErrors;
        private int _errorCode;
        private bool _includeNodeId;
        private readonly ILog logger = log4net.LogManager.GetLogger("QueryTimingLog");

        /// <summary>
        /// The parameter q must not be null, because its AssocIndex is read here.
        /// </summary>
        public TopologyNodeIterator(string nodeId, string nodeName, DrilldownParams q, ITopologyService partition)
        {
            this.NodeId = nodeId;
            this.NodeName = nodeName;
            this._partition = partition;
            this.AssocIndex = q.AssocIndex;
            this.query = q;
        }

        public string PartitionId
        {
            get => this._partitionId;
            private set => this._partitionId = value;
        }

        public string NodeId
        {
            get => this._nodeId;
            set => this._nodeId = value;
        }

        public string NodeName
        {
            get => this._nodeName;
            set => this._nodeName = value;
        }

        public double InitializationDuration
        {
            get => this._initializationDuration;
            set => this._initializationDuration = value;
        }

        public IEnumerable<EntityRecordData> Data
        {
            get => this._data;
            set => this._data = value;
        }

        public DrilldownErrorInfo[] InternalErrors
        {
            get => this._internalErrors;
            set => this._internalErrors = value;
        }

        public int ErrorCode
        {
            get => this._errorCode;
            set => this._errorCode = value;
        }

        public bool IncludeNodeId
        {
            get => this._includeNodeId;
            internal set => this._includeNodeId = value;
        }
        public int AssocIndex { get; private set; }
        public int Count { get; private set; }

        public string RequestId => this.query?.requestId;

        public bool DataIsNonEmpty()
        {
            // Returns false both when no response has set Data and when the returned dataset is
            // empty.
            return Data != null && Data.Any();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Acts only when Data is set and IncludeNodeId is true. That flag can only be set inside
        /// this assembly. When both hold, it writes this iterator's NodeId into every record.
        /// </summary>
        public void AppendNodeId()
        {
            if (Data != null)
            {
                if (IncludeNodeId)
                {
                    Data.ForEach(ed => ed.NodeId = NodeId);
                }
            }
        }

        /// <summary>
        /// The query runs synchronously on the calling thread, and an already completed task is
        /// returned. The token is not checked during the call.
        /// </summary>
        public Task InitializeSearch(CancellationToken cancellationToken)
        {
            Stopwatch sw = Stopwatch.StartNew();
            if (query != null)
            {
                TopologyResponse response = _partition.DescribeTopology(query);
                // The stopwatch stops right after DescribeTopology, so the logged nodeTimeElapsed
                // covers only the remote call and not the logging.
                sw.Stop();
                QueryAPIPerformanceLogger.ReportEvent("SearchOnAllNodes", module: null, message: null,
                    args: new[]{
                        Tuple.Create("requestId", (object)query.requestId),
                        Tuple.Create("nodeId", (object)NodeId),
                        Tuple.Create("nodeName", (object)NodeName),
                        Tuple.Create("nodeTimeElapsed", (object)sw.ElapsedMilliseconds.ToString())
                        }
                    );

                // A null response leaves every property at its earlier value.
                if (response != null)
                {
                    InitializationDuration = response.Elapsed;
                    PartitionId = response.PartitionId;
                    // Count enumerates the dataset once, and a null dataset gives 0. For example,
                    // a dataset of 5 records sets Count to 5, and Data holds the same sequence.
                    Count = response.Dataset?.Count() ?? 0;
                    Data = response.Dataset;
                    ErrorCode = response.ErrorCode;
                    InternalErrors = response.Errors;
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Equality is by reference only. Two iterators built for the same node and query are not
        /// equal.
        /// </summary>
        public bool Equals(TopologyNodeIterator other)
        {
            return (object)this == (object)other;
        }
    }
}
