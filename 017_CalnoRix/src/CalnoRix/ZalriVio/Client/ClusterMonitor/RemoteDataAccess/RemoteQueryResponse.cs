/*
 * Holds one page of remote query results as record data, together with a total count and a
 * message, under protobuf tags 1 to 3 and as data contract members.
 */
using System.Runtime.Serialization;
using ProtoBuf;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    [ProtoContract]
    [DataContract]
    public class RemoteQueryResponse
    {
        ZalriVioRecordData[]
            result;

        /// <summary>
        /// Total is carried separately from Result and is not derived from its length in this
        /// class.
        /// </summary>
        int total;

        string message;

        [ProtoMember(1)]
        [DataMember]
        public ZalriVioRecordData[] Result
        {
            get => result;
            set => result = value;
        }

        [ProtoMember(2)]
        [DataMember]
        public int Total
        {
            get => total;
            set => total = value;
        }

        [DataMember]
        [ProtoMember(3)]
        public string Message
        {
            get => message;
            set => message = value;
        }
    }
}
