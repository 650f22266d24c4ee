using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    /// <summary>
    /// Carries a sum and a count that aggregate into an average.
    /// </summary>
    [DataContract]
    public class AggPairUpdate : PropertyUpdate
    {
        [DataMember]
        public SumAndCount SumCount { get; set; }

        public override object Value
        {
            get { return SumCount; }
            set { SumCount = (SumAndCount)value; }
        }
    }
}
