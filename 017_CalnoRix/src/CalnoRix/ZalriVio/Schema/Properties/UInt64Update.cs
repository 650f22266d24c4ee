using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    [DataContract]
    [ProtoContract]
    public class UInt64Update : PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public ulong? InnerValue { get; set; }

        public override object Value
        {
            get { return InnerValue; }
            set { InnerValue = (ulong?)ConvertValue(value, typeof(ulong?)); }
        }
    }
}
