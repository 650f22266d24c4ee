using System.Runtime.Serialization;
using ProtoBuf;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    /// <summary>
    /// Carries a counter's aggregated statistic.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class StatsUpdate : PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public CounterStat Stat { get; set; }

        public override object Value
        {
            get { return Stat; }
            set { Stat = (CounterStat)value; }
        }
    }
}
