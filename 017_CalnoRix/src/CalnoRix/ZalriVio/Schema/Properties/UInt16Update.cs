using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    [DataContract]
    [ProtoContract]
    public class UInt16Update : PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public ushort? InnerValue { get; set; }

        public override object Value
        {
            get { return InnerValue; }
            set { InnerValue = (ushort?)ConvertValue(value, typeof(ushort?)); }
        }
    }
}
