using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    [DataContract]
    [ProtoContract]
    public class StringUpdate : PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public string InnerValue { get; set; }

        public override object Value
        {
            get { return InnerValue; }
            set { InnerValue = (string)ConvertValue(value, typeof(string)); }
        }
    }
}
