/*
 * Defines the types used to report stored credentials: an exception that carries an error code, a
 * report record copied from a monitor key-chain item, and a status record that serializes under
 * both DataContract and protobuf.
 */
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.CredentialsSync
{
    public class UpdateCredentialsException : Exception
    {
        readonly UpdateCredentialsErrorCode errorCode;

        public UpdateCredentialsException(string message, UpdateCredentialsErrorCode errorCode) : base(message)
        {
            this.errorCode = errorCode;
        }

        public UpdateCredentialsErrorCode ErrorCode => errorCode;
    }

    public class CredentialsReportData
    {
        public string Id { get; set; }
        public long Timestamp { get; set; }
        public string NodeId { get; set; }

        /// <summary>
        /// Copies the key-chain id, timestamp and monitor id from the item, so a null item throws
        /// NullReferenceException.
        /// </summary>
        public CredentialsReportData(MonitorKeyChainItem credentials)
        {

            Id = credentials.KeyChainId;
            Timestamp = credentials.TimeStamp;
            NodeId = credentials.MonitorId;
        }

        public override string ToString()
        {
            // The output ends with a trailing space, e.g. "id:a Timestamp:5 NodeId:n ".
            return string.Format("id:{0} Timestamp:{1} NodeId:{2} ",
                                                    Id, Timestamp, NodeId);
        }
    }

    [DataContract]
    [ProtoBuf.ProtoContract]
    public class CredentialsStatus
    {
        public CredentialsStatus()
        {
        }

        /// <summary>
        /// Protobuf identifies fields by the numbers 1 to 3 on the wire, so they must stay
        /// unchanged when members are renamed or reordered.
        /// </summary>
        [DataMember]
        [ProtoBuf.ProtoMember(1)]
        public string CredentialsId { get; set; }

        [DataMember]
        [ProtoBuf.ProtoMember(2)]
        public Int64 LastUpdated { get; set; }

        [DataMember]
        [ProtoBuf.ProtoMember(3)]
        public bool HasPassword { get; set; }
    }
}
