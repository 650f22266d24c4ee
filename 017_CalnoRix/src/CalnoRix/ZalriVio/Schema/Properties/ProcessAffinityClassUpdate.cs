using System.Runtime.Serialization;
using ProtoBuf;
using CalnoRix.ZalriVio.Miscellaneous;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    [DataContract]
    [ProtoContract]
    public class ProcessAffinityClassUpdate : PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public ProcessAffinityClass? InnerValue { get; set; }

        public override object Value
        {
            get { return InnerValue; }
            set { InnerValue = (ProcessAffinityClass?)value; }
        }
    }
}
