using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    [DataContract]
    [ProtoContract]
    public class Int16Update : PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public short? InnerValue { get; set; }

        public override object Value
        {
            get { return InnerValue; }
            set { InnerValue = (short?)ConvertValue(value, typeof(short?)); }
        }
    }
}
