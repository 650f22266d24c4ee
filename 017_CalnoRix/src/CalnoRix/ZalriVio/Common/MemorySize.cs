using System;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Common
{
    /// <summary>
    /// A byte count that compares as a number and shows in KB, MB or GB (as its sister
    /// MemorySizeRightGrid of the file master grid does), with the unit sizes the counters use.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public struct MemorySize : IComparable
    {
        public static readonly UInt64 GIGA = 1L * 1024 * 1024 * 1024;
        public static readonly UInt64 MEGA = 1L * 1024 * 1024;
        public static readonly UInt64 KILO = 1L * 1024;

        [ProtoMember(1)]
        private UInt64 iVal;

        /// <summary>
        /// A byte count given as text, as records keep it ("8589934592").
        /// </summary>
        public MemorySize(string value)
        {
            iVal = Convert.ToUInt64(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The largest unit the value reaches, with at most two decimals: 1536 gives "1.5 (KB)";
        /// below 1024 the count is shown with no unit.
        /// </summary>
        public override string ToString()
        {
            return Format((float)iVal, " (GB)", " (MB)", " (KB)", "");
        }

        public static implicit operator MemorySize(UInt64 value)
        {
            MemorySize size = new MemorySize();
            size.iVal = value;
            return size;
        }

        public static implicit operator UInt64(MemorySize size)
        {
            return size.iVal;
        }

        public UInt64 GetiVal() => iVal;

        public int CompareTo(object obj)
        {
            if (obj is MemorySize other)
                return iVal.CompareTo(other.iVal);
            return iVal.CompareTo(obj);
        }

        /// <summary>
        /// A byte count as text; the fraction of the value is dropped.
        /// </summary>
        public static string ToMemoryFormat(float value)
        {
            MemorySize size = (UInt64)value;
            return size.ToString();
        }

        /// <summary>
        /// A count of bits as a network rate, the unit ending in the given suffix: 8192 with "s"
        /// gives "8 Kbps".
        /// </summary>
        public static string ToNetMemoryFormat(float bits, string suffix)
        {
            return Format(bits, " Gbp" + suffix, " Mbp" + suffix, " Kbp" + suffix, " bp" + suffix);
        }

        private static string Format(float value, string giga, string mega, string kilo, string unit)
        {
            if (value >= GIGA)
                return (value / GIGA).ToString("#0.##") + giga;
            if (value >= MEGA)
                return (value / MEGA).ToString("#0.##") + mega;
            if (value >= KILO)
                return (value / KILO).ToString("#0.##") + kilo;
            return value.ToString("#0.##") + unit;
        }
    }
}
