/*
 * Declares the data contracts that cluster nodes exchange for coordinator and master lookups,
 * joining and leaving, heartbeats, maintenance mode and license alerts. Several contracts are also
 * protobuf contracts, with fixed member tags alongside their DataMember attributes. A
 * single-instance test endpoint lets a caller fault a named service and read or change the latency
 * settings of two network layers. These settings live in static members, so they apply to the
 * whole process. The file also defines two interface marker attributes, each with a helper that
 * checks whether a type carries it.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.WCFConnector.Engines;
using FolderTreeSync;
using ProtoBuf;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.MasterService.Contracts;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.WebServices;


namespace ZalriVio.ClusterMonitor.Shared.Interfaces
{
    [DataContract]
    public class ResponseWhoIsCoordinator
    {
        [DataMember]
        public ZalriVioRecordData CoordinatorRecordData { get; set; }
        [DataMember]
        public DateTime ActiveCoordiantorStarted { get; set; }
    }
    [DataContract]
    public class WhoIsMasterReponse
    {
        [DataMember]
        public MasterDescriptor CurrentMaster { get; set; }
        [DataMember]
        public DateTime LastConnectedTime { get; set; }
        [DataMember]
        public bool IsOnline { get; set; }
    }
    
    [DataContract]
    public class ResponseWhoAreYou
    {
        [DataMember]
        public ZalriVioRecordData NodeRecordData { get; set; }
    }

    [DataContract]
    public class LicenseCrossedRequest
    {
        public LicenseCrossedRequest()
        {

        }
        [DataMember]
        public ZalriVio.WCFConnector.Engines.CrossedLicense Crossed { get; set; }
        [DataMember]
        public string Message { get; set; }
        [DataMember]
        public ZalriVio.WCFConnector.Engines.eRestrictionCrossedStatus Status { get; set; }
    }

    /// <summary>
    /// The ProtoMember numbers here and in the contracts below are the protobuf wire tags, so
    /// renumbering one breaks exchange with peers that use the old numbers.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class RequestRequestJoinClusterData
    {
        [DataMember]
        [ProtoMember(1)]
        public ZalriVioRecordData NodeRecordData { get; set; }
        [DataMember]
        [ProtoMember(2)]
        public MasterClaim Claim { get; set; }
    }
    [DataContract]
    [ProtoContract]
    public class NodeMgrResponse
    {
        [DataMember]
        [ProtoMember(1)]
        public bool Successs { get; set; }
        [DataMember]
        [ProtoMember(2)]
        public int FailReason { get; set; }
    }
    [DataContract]
    [ProtoContract]
    public class MaintananceResposnse
    {
        [DataMember]
        [ProtoMember(1)]
        public bool Success { get; set; }
        [DataMember]
        [ProtoMember(2)]
        public string Error { get; set; }
    }

    [DataContract]
    [ProtoContract]
    public class OfflinePoleResult
    {
        [DataMember]
        [ProtoMember(1)]
        public bool Successs { get; set; }
        [DataMember]
        [ProtoMember(2)]
        public MasterClaim Claim { get; set; }
    }

    [DataContract]
    [ProtoContract]
    public class RegisterNodeResposnse
    {
        [DataMember]
        [ProtoMember(1)]
        public bool Successs { get; set; }
        [DataMember]
        [ProtoMember(2)]
        public int FailReason { get; set; }
        [DataMember]
        [ProtoMember(3)]
        public MasterClaim Perception { get; set; }
        [ProtoMember(4)]
        [DataMember]
        public ZalriVioRecordData CoordinatorData { get; set; }
        [DataMember]
        [ProtoMember(5)]
        public ZalriVioRecordData[] AllNodes { get; set; }
    }
    /// <summary>
    /// ActiveRoleMask is a bitmask carried as an int, and TotalUsage is a float, alongside the
    /// sender's node id and its MasterClaim.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class HeartbeatRequest
    {
        [DataMember]
        [ProtoMember(1)]
        public string NodeId { get; set; }
        [DataMember]
        [ProtoMember(2)]
        public MasterClaim Claim { get; set; }
        [DataMember]
        [ProtoMember(3)]
        public int ActiveRoleMask { get; set; }
        [DataMember]
        [ProtoMember(4)]
        public float TotalUsage { get; set; }
        [DataMember]
        [ProtoMember(5)]
        public bool OutboundAgentServerIsRunning { get; set; }
    }

    /// <summary>
    /// IsJoinRollback tells the receiver whether the leave undoes a join attempt rather than being
    /// an ordinary departure.
    /// </summary>
    [DataContract]
    public class LeaveClusterData
    {
        [DataMember]
        public ZalriVioRecordData NodeRecordData { get; set; }
        [DataMember]
        public bool IsJoinRollback { get; set; }
    }

    [DataContract]
    [ProtoContract]
    public class MaintananceModeRequest
    {
        [DataMember]
        [ProtoMember(1)]
        public string NodeId { get; set; }
    }

    /// <summary>
    /// Flags is a bitmask of FlagsIn and FlagsOut, and the NetworkType constants are not members of
    /// the contract but the type argument that picks which latency settings are used. For example,
    /// Flags = 3 (FlagsIn | FlagsOut) covers both directions, and Flags = 0 covers neither.
    /// </summary>
    [DataContract]
    public class NetworkingOptions
    {
        public const int FlagsNone = 0;
        public const int FlagsIn = 1;
        public const int FlagsOut = 2;
        public const int NetworkTypeCloud = 1;
        public const int NetworkTypeMonitors = 2;
        [DataMember]
        public int IncommingLatency { get; set; }
        [DataMember]
        public int OutgoingLatency { get; set; }
        [DataMember]
        public int Flags { get; set; }
    }

    /// <summary>
    /// Adds no behaviour to DataNodeService and only exposes it under the ITestQueryService
    /// contract, which DetachedClusterQueryProvider below connects to on each node.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class TestQueryEndpoint : DataNodeService, ITestQueryService, INodeQueryProvider
    {
        public TestQueryEndpoint(MonitorCluster cluster, IAllowedFolderPathProvider allowedFolderPathProvider, NodeQueryProvider nodeQueryProvider) : base(cluster, allowedFolderPathProvider, nodeQueryProvider)
        {
        }

    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class TestEndpoint : ITestEndpoint
    {
        private IClusterController clusterController;
        private ClusterJsonQueryProvider jsonQueryProvider;

        /// <summary>
        /// Builds a JSON query provider over a DetachedClusterQueryProvider, so queries reach nodes
        /// through their test query endpoints. The repository tree comes from system viewed as a
        /// paConsoleEngine, and some collaborators are passed as null.
        /// </summary>
        public TestEndpoint(IClusterController controller, ISystem system)
        {
            var paConsoleEngine = system as paConsoleEngine;

            this.clusterController = controller;
            var repositoryTree = paConsoleEngine.GetProvider<IRepositoryTree>();
            var queryJsonConverter = new QueryJsonConverter(system.GetProvider<IPresetResolver>(), null, null);
            this.jsonQueryProvider = new ClusterJsonQueryProvider(new DetachedClusterQueryProvider(controller.Cluster), queryJsonConverter, repositoryTree, new RecordCsvProvider(), new RecordDataConverter(queryJsonConverter), null, null);
        }

        /// <summary>
        /// The exact name "MonitorAuthenticationService" faults the controller's authentication
        /// endpoint. Any other path is looked up on the local node, and if no service matches, the
        /// null-conditional call does nothing.
        /// </summary>
        public void FaultService(string relPath)
        {
            if (relPath == "MonitorAuthenticationService")
            {
                this.clusterController.AuthEndpoint.ForceFault();
            }
            else
            {
                this.clusterController.Cluster.LocalNode.FindService(relPath)?.ForceFault();
            }
        }

        /// <summary>
        /// For either known type, the result reports both latencies and sets Flags to 3. For any
        /// other type, the result keeps its default values: zero latencies and Flags 0.
        /// </summary>
        public NetworkingOptions GetNetworkingOptions(int type)
        {
            var ret = new NetworkingOptions();
            switch (type)
            {
                case NetworkingOptions.NetworkTypeCloud:
                    ret.IncommingLatency = ClientSessionSoapExtension.IncommingThrottling;
                    ret.OutgoingLatency = ClientSessionSoapExtension.OutgoingThrottling;
                    ret.Flags = NetworkingOptions.FlagsIn | NetworkingOptions.FlagsOut;
                    break;
                case NetworkingOptions.NetworkTypeMonitors:
                    ret.IncommingLatency = WcfStatsInspector.ReceiveDelay;
                    ret.OutgoingLatency = WcfStatsInspector.SendDelay;
                    ret.Flags = NetworkingOptions.FlagsIn | NetworkingOptions.FlagsOut;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Writes only the directions whose flag bit is set, so a caller can change one side
        /// without resending the other. For example, with type 2, Flags 2 and OutgoingLatency 500,
        /// SendDelay becomes 500 and ReceiveDelay is unchanged. An unknown type changes nothing.
        /// </summary>
        public void SetNetworkingOptions(int type, NetworkingOptions ret)
        {
            switch (type)
            {
                case NetworkingOptions.NetworkTypeCloud:
                    // The cloud type maps to the static throttling values of
                    // ClientSessionSoapExtension, so a change affects every session in the
                    // process.
                    if ((ret.Flags & NetworkingOptions.FlagsIn) != 0)
                        ClientSessionSoapExtension.IncommingThrottling = ret.IncommingLatency;
                    if ((ret.Flags & NetworkingOptions.FlagsOut) != 0)
                        ClientSessionSoapExtension.OutgoingThrottling = ret.OutgoingLatency;
                    break;
                case NetworkingOptions.NetworkTypeMonitors:
                    // The monitors type maps to the static delays of WcfStatsInspector, so a
                    // change affects all WCF traffic that goes through that inspector.
                    if ((ret.Flags & NetworkingOptions.FlagsIn) != 0)
                        WcfStatsInspector.ReceiveDelay = ret.IncommingLatency;
                    if ((ret.Flags & NetworkingOptions.FlagsOut) != 0)
                        WcfStatsInspector.SendDelay = ret.OutgoingLatency;
                    break;
            }
        }

        /// <summary>
        /// Replaces the base partition lookup so each node is reached through its ITestQueryService
        /// client proxy rather than the default route.
        /// </summary>
        public class DetachedClusterQueryProvider : ClusterQueryProvider
        {
            public DetachedClusterQueryProvider(MonitorCluster cluster) : base(cluster)
            {
            }

            protected override INodeQueryProvider GetPartition(ClusterNode n)
            {
                // The proxy is returned as an INodeQueryProvider through an as cast, which yields
                // null if the proxy does not implement that interface.
                return n.GetOrCreateClient<ITestQueryService>("ITestQueryService", true).Proxy as INodeQueryProvider;
            }
        }
    }
    
    /// <summary>
    /// Marks an interface. IsDefined checks only attributes declared directly on the given type,
    /// because inherit is false and the attribute itself is not inherited.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    public sealed class IgnoreInterceptionAttribute : Attribute
    {
        public IgnoreInterceptionAttribute() { }

        public static bool IsDefined(Type t)
        {
            object[] attributes = t.GetCustomAttributes(typeof(IgnoreInterceptionAttribute), inherit: false);
            // GetCustomAttributes returns an empty array when the attribute is absent, so a length
            // above zero means the attribute is present.
            return (attributes != null) && attributes.Length > 0;
        }
    }
    
    /// <summary>
    /// Works the same way as IgnoreInterceptionAttribute, as a separate marker for interfaces, and
    /// its check likewise ignores inherited declarations.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    public sealed class TokensIgnoreAttribute : Attribute
    {
        public TokensIgnoreAttribute() { }

        public static bool IsDefined(Type t)
        {
            object[] attributes = t.GetCustomAttributes(typeof(TokensIgnoreAttribute), inherit: false);
            return (attributes != null) && attributes.Length > 0;
        }
    }
}
