using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    /// <summary>
    /// Carries a sum and a count that aggregate into an average.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class AggPairUpdate : PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public SumAndCount SumCount { get; set; }

        public override object Value
        {
            get { return SumCount; }
            set { SumCount = (SumAndCount)value; }
        }
    }
}
