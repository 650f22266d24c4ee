/*
 * Carries the requesting node's id and the resource descriptor sent when asking a remote node to
 * create an observable. Both values go out under protobuf tags 1 and 2 and as data contract
 * members.
 */
using System.Runtime.Serialization;
using ProtoBuf;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    [ProtoContract]
    [DataContract]
    public class CreateObservableRequest
    {
        string
            requestingNodeId;

        ResourceDescriptor resource;

        [ProtoMember(1)]
        [DataMember]
        public string RequestingNodeId
        {
            get => requestingNodeId;
            set => requestingNodeId = value;
        }


        [ProtoMember(2)]
        [DataMember]
        public ResourceDescriptor Resource
        {
            get => resource;
            set => resource = value;
        }
    }
}
