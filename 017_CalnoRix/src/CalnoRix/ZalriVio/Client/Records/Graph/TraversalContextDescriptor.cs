/*
 * Serializable counterpart of TraversalContext, built by TraversalContext.Hop when the next record
 * is an EntityInstanceId, so that a traversal step can travel as protobuf or DataContract data.
 * EntityNode references are reduced to table names, and the direction and operation enums to their
 * integer values.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Schema;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Web;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Security;
using ZalriVio.ConfigurationModels.MDM;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    [DataContract]
    [ProtoContract]
    public class TraversalContextDescriptor
    {
        public TraversalContextDescriptor()
        {
        }

        /// <summary>
        /// The ProtoMember numbers are the protobuf field tags; changing or reusing one breaks the
        /// reading of messages written with the old numbering.
        /// </summary>
        [ProtoMember(1)]
        [DataMember]
        public EntityInstanceId Current { get; set; }

        [ProtoMember(2)]
        [DataMember]
        public string PreviousTableName { get; set; }

        [ProtoMember(3)]
        [DataMember]
        public string TargetTableName { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public int Direction { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public int OperationType { get; set; }

        [ProtoMember(6)]
        [DataMember]
        public ZalriVioRecordData OriginData { get; set; }

        [ProtoMember(7)]
        [DataMember]
        public byte[] OperationData { get; set; }

        [DataMember]
        [ProtoMember(8)]
        public bool AllowRecursion { get; set; }

        [ProtoMember(9)]
        [DataMember]
        public string[] Path { get; set; }

        /// <summary>
        /// Copied from the context and advanced by Hop; minus one means no fixed path.
        /// </summary>
        [ProtoMember(10)]
        [DataMember]
        public int PathIndex { get; set; }
    }
}
