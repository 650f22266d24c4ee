using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Performance
{
    /// <summary>
    /// One sample of a counter: its value and when it was taken.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class HistoryValue
    {
        public HistoryValue()
            : this(0f)
        {
        }

        public HistoryValue(float value)
        {
            Value = value;
            TimeStamp = DateTime.Now;
        }

        [DataMember]
        [ProtoMember(1)]
        public float Value { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Whether this sample differs from the other (a sample before it) by no more than delta;
        /// nothing is insignificant against no sample.
        /// </summary>
        public bool IsInsignificant(HistoryValue other, float delta)
        {
            return other != null && Math.Abs(Value - other.Value) <= delta;
        }

        public override string ToString()
        {
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
