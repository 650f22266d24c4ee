/*
 * Names, by id, the observable a remote node is asked to remove. The id is the only field, under
 * protobuf tag 1.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    [ProtoContract]
    [DataContract]
    public class RemoveObservableRequest
    {
        string
            observableId;

        [ProtoMember(1)]
        [DataMember]
        public string ObservableId
        {
            get => observableId;
            set => observableId = value;
        }
    }
}
