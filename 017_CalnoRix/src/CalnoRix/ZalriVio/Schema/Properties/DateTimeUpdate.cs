using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    [DataContract]
    [ProtoContract]
    public class DateTimeUpdate : PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public DateTime? InnerValue { get; set; }

        public override object Value
        {
            get { return InnerValue; }
            set { InnerValue = (DateTime?)ConvertValue(value, typeof(DateTime?)); }
        }
    }
}
