/*
 * Carries a node manager's reply, a success flag and an integer fail reason, for both protobuf and
 * data-contract serialization; protobuf tags 1 and 2 must stay stable.
 */
using ProtoBuf;

namespace ZalriVio.ClusterMonitor.Shared.Interfaces
{
    [System.Runtime.Serialization.DataContract, ProtoContract]
    public class NodeMgrResposnse
    {
        private bool _successs;

        public NodeMgrResposnse()
        {

        }


        [ProtoMember(1), System.Runtime.Serialization.DataMember]
        public bool Successs { get => _successs; set => _successs = value; }

        private int _failReason;

        [ProtoMember(2), System.Runtime.Serialization.DataMember]
        public int FailReason { get => _failReason; set => _failReason = value; }
    }
}
