using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    [DataContract]
    [ProtoContract]
    public class TimeSpanUpdate : PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public TimeSpan? InnerValue { get; set; }

        public override object Value
        {
            get { return InnerValue; }
            set { InnerValue = (TimeSpan?)ConvertValue(value, typeof(TimeSpan?)); }
        }
    }
}
