using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    [DataContract]
    [ProtoContract]
    public class SingleUpdate : PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public float? InnerValue { get; set; }

        public override object Value
        {
            get { return InnerValue; }
            set { InnerValue = (float?)ConvertValue(value, typeof(float?)); }
        }
    }
}
