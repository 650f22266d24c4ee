/*
 * Serializable result of a traversal step, carried as protobuf or DataContract data, with a
 * success flag, an item count, a raw byte buffer and error messages.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Web;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Security;
using ZalriVio.ConfigurationModels.MDM;
using CalnoRix.ZalriVio.Client.Records.Graph;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    [ProtoContract]
    [DataContract]
    public class TraversalResult
    {
        public TraversalResult()
        {
        }

        [DataMember]
        [ProtoMember(1)]
        public bool Success { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public int ItemCount { get; set; }

        /// <summary>
        /// This class does not define the format of these raw bytes, so the writer and the reader
        /// must agree on it.
        /// </summary>
        [DataMember]
        [ProtoMember(3)]
        public byte[] Buffer { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public string[] Errors { get; set; }
    }
}
