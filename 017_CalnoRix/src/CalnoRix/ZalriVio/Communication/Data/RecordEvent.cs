using System.Runtime.Serialization;
using ProtoBuf;
using CalnoRix.ZalriVio.Schema;
using RecordEventType = PRINENOR.Package.RecordEventType;

namespace CalnoRix.ZalriVio.Communication.Data
{
    /// <summary>
    /// One change of a record that an agent reports: what happened to it, and the record's data.
    /// The kind of change is the event type of the agents' wire format.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class RecordEvent
    {
        public RecordEvent()
        {
        }

        public RecordEvent(RecordEventType eventType, ZalriVioRecordData data)
        {
            EventType = eventType;
            Data = data;
        }

        [DataMember]
        [ProtoMember(1)]
        public ZalriVioRecordData Data { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public RecordEventType EventType { get; set; }

        /// <summary>
        /// The table of the record this event carries.
        /// </summary>
        public string RecordTable => Data?.TableName;
    }
}
