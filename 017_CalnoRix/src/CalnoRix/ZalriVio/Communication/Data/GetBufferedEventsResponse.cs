using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Communication.Data
{
    /// <summary>
    /// What an agent answers when the monitor reads its buffer: the snapshots and record events
    /// gathered since the last read, or the error that stopped it.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class GetBufferedEventsResponse
    {
        [DataMember]
        [ProtoMember(1)]
        public bool IsFirstEvent { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public InformationSourceSnapshots Snapshots { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public InformationSourceEvents Events { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public int ErrorCode { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public string ErrorDescription { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public string ErrorDetails { get; set; }
    }
}
