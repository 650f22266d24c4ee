using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Communication.Data
{
    /// <summary>
    /// The record events an agent reports together, in order, for one instance of a source.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class RecordEventCollection
    {
        public RecordEventCollection()
        {
            Events = new Collection<RecordEvent>();
        }

        [DataMember]
        [ProtoMember(1)]
        public Collection<RecordEvent> Events { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public bool IsExtensionUpdate { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public string InstanceId { get; set; }

        /// <summary>
        /// Turns the values of each event's record back into the form their field adapters hold.
        /// </summary>
        public void PrepareEventsAfterDeserializations()
        {
            foreach (var recordEvent in Events)
                recordEvent?.Data?.PrepareUpdatesAfterDeserializations();
        }
    }
}
