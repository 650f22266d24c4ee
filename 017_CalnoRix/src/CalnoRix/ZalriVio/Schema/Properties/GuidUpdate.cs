using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    [DataContract]
    [ProtoContract]
    public class GuidUpdate : PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public Guid? InnerValue { get; set; }

        public override object Value
        {
            get { return InnerValue; }
            set { InnerValue = (Guid?)ConvertValue(value, typeof(Guid?)); }
        }
    }
}
