/*
 * Asks for the updates of one observable, named by id, starting from an event index. The protobuf
 * tags 1 and 2 fix the wire layout, so renumbering them breaks compatibility with peers.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    [ProtoContract]
    [DataContract]
    public class GetObservableUpdatesRequest
    {
        string
            observableId;

        int eventIndex;

        [DataMember]
        [ProtoMember(1)]
        public string ObservableId
        {
            get => observableId;
            set => observableId = value;
        }

        [ProtoMember(2)]
        [DataMember]
        public int EventIndex
        {
            get => eventIndex;
            set => eventIndex = value;
        }
    }
}
