/*
 * Holds the reply to an observable-creation request: the new observable's id, an error flag and an
 * error message, under protobuf tags 1 to 3 and as data contract members.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    [ProtoContract]
    [DataContract]
    public class CreateObservableResponse
    {
        string
            observableId;

        bool hasError;

        string errorMessage;

        [ProtoMember(1)]
        [DataMember]
        public string ObservableId
        {
            get => observableId;
            set => observableId = value;
        }

        /// <summary>
        /// HasError is set independently of ErrorMessage, so a reader has to check the flag rather
        /// than infer failure from the message.
        /// </summary>
        [ProtoMember(2)]
        [DataMember]
        public bool HasError
        {
            get => hasError;
            set => hasError = value;
        }

        [ProtoMember(3)]
        [DataMember]
        public string ErrorMessage
        {
            get => errorMessage;
            set => errorMessage = value;
        }
    }
}
