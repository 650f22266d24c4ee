using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    [DataContract]
    [ProtoContract]
    public class Int32Update : PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public int? InnerValue { get; set; }

        public override object Value
        {
            get { return InnerValue; }
            set { InnerValue = (int?)ConvertValue(value, typeof(int?)); }
        }
    }
}
