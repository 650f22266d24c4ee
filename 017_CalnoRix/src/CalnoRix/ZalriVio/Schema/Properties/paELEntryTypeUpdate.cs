using System.Runtime.Serialization;
using ProtoBuf;
using CalnoRix.ZalriVio.Common;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    [DataContract]
    [ProtoContract]
    public class paELEntryTypeUpdate : PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public paEventLogEntryType? InnerValue { get; set; }

        public override object Value
        {
            get { return InnerValue; }
            set { InnerValue = (paEventLogEntryType?)ConvertValue(value, typeof(paEventLogEntryType?)); }
        }
    }
}
