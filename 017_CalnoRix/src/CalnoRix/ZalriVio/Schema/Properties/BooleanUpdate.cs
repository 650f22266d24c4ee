using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    [DataContract]
    [ProtoContract]
    public class BooleanUpdate : PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public bool? InnerValue { get; set; }

        public override object Value
        {
            get { return InnerValue; }
            set { InnerValue = (bool?)ConvertValue(value, typeof(bool?)); }
        }
    }
}
