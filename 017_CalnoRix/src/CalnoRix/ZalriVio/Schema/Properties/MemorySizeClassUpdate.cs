using System.Runtime.Serialization;
using ProtoBuf;
using CalnoRix.ZalriVio.Common;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    [DataContract]
    [ProtoContract]
    public class MemorySizeClassUpdate : PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public MemorySize? InnerValue { get; set; }

        public override object Value
        {
            get { return InnerValue; }
            set { InnerValue = (MemorySize?)value; }
        }
    }
}
