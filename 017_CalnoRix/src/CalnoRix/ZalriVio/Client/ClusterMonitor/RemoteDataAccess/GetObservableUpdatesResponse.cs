/*
 * Holds a batch of record events for an observable, the event index that goes with it, and an
 * error code. These are serialized under protobuf tags 1 to 3 and as data contract members.
 */
using System.Runtime.Serialization;
using ProtoBuf;
using CalnoRix.ZalriVio.Communication.Data;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    [ProtoContract]
    [DataContract]
    public class GetObservableUpdatesResponse
    {
        RecordEventCollection
            events;

        int eventIndex;

        /// <summary>
        /// The named error constants below run from 1 to 4, so the default value 0 matches none of
        /// them.
        /// </summary>
        int errorCode;
        public const int ErrorInTransition = 1;
        public const int ErrorNotFound = 2;
        public const int ErrorOutOfSync = 3;
        public const int ErrorNotReady = 4;

        [DataMember]
        [ProtoMember(1)]
        public RecordEventCollection Events
        {
            get => events;
            set => events = value;
        }

        [DataMember]
        [ProtoMember(2)]
        public int EventIndex
        {
            get => eventIndex;
            set => eventIndex = value;
        }

        [ProtoMember(3)]
        [DataMember]
        public int ErrorCode
        {
            get => errorCode;
            set => errorCode = value;
        }
    }
}
