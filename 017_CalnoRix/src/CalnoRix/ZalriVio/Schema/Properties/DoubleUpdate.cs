using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    [DataContract]
    [ProtoContract]
    public class DoubleUpdate : PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public double? InnerValue { get; set; }

        public override object Value
        {
            get { return InnerValue; }
            set { InnerValue = (double?)ConvertValue(value, typeof(double?)); }
        }
    }
}
