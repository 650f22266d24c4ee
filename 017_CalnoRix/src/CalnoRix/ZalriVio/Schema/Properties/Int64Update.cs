using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    [DataContract]
    [ProtoContract]
    public class Int64Update : PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public long? InnerValue { get; set; }

        public override object Value
        {
            get { return InnerValue; }
            set { InnerValue = (long?)ConvertValue(value, typeof(long?)); }
        }
    }
}
