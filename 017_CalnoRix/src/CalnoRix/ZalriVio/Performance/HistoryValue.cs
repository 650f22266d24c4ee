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

        public override string ToString()
        {
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
