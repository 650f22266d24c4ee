using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    [DataContract]
    [ProtoContract]
    public class UInt32Update : PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public uint? InnerValue { get; set; }

        public override object Value
        {
            get { return InnerValue; }
            set { InnerValue = (uint?)ConvertValue(value, typeof(uint?)); }
        }
    }
}
