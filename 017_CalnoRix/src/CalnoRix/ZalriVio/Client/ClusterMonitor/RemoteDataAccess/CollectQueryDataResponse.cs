/*
 * Returns the collected records as a ZalriVioRecordData array under protobuf tag 1 and as a
 * DataContract member; the array stays null until someone sets it.
 */
using System.Runtime.Serialization;
using ProtoBuf;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{

    [ProtoContract]
    [DataContract]
    public class CollectQueryDataResponse
    {
        private ZalriVioRecordData[] data;

        public CollectQueryDataResponse()
        {
        }

        /// <summary>
        /// Collected data
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public ZalriVioRecordData[] Data
        {
            get => data;
            set => data = value;
        }
    }
}
