using System;
using System.Runtime.Serialization;
using ProtoBuf;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    [DataContract]
    [ProtoContract]
    public class PerfDataUpdate : PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public PerfData InnerValue { get; set; }

        public override object Value
        {
            get { return InnerValue; }
            set { InnerValue = (PerfData)ConvertValue(value, typeof(PerfData)); }
        }
    }
}
