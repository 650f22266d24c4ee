using System;
using System.Globalization;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    /// <summary>
    /// One named value sent for a record: the property name and the value in the typed form its
    /// subclass carries. Setting Value converts it to that type.
    /// </summary>
    [DataContract]
    [ProtoContract]
    [KnownType(typeof(Int16Update))]
    [KnownType(typeof(Int32Update))]
    [KnownType(typeof(Int64Update))]
    [KnownType(typeof(UInt16Update))]
    [KnownType(typeof(UInt32Update))]
    [KnownType(typeof(UInt64Update))]
    [KnownType(typeof(SingleUpdate))]
    [KnownType(typeof(FloatUpdate))]
    [KnownType(typeof(DoubleUpdate))]
    [KnownType(typeof(BooleanUpdate))]
    [KnownType(typeof(StringUpdate))]
    [KnownType(typeof(DateTimeUpdate))]
    [KnownType(typeof(TimeSpanUpdate))]
    [KnownType(typeof(GuidUpdate))]
    [KnownType(typeof(PerfDataUpdate))]
    [KnownType(typeof(AggPairUpdate))]
    [KnownType(typeof(DefaultUpdate))]
    [ProtoInclude(10, typeof(Int16Update))]
    [ProtoInclude(11, typeof(Int32Update))]
    [ProtoInclude(12, typeof(Int64Update))]
    [ProtoInclude(13, typeof(UInt16Update))]
    [ProtoInclude(14, typeof(UInt32Update))]
    [ProtoInclude(15, typeof(UInt64Update))]
    [ProtoInclude(16, typeof(SingleUpdate))]
    [ProtoInclude(17, typeof(FloatUpdate))]
    [ProtoInclude(18, typeof(DoubleUpdate))]
    [ProtoInclude(19, typeof(BooleanUpdate))]
    [ProtoInclude(20, typeof(StringUpdate))]
    [ProtoInclude(21, typeof(DateTimeUpdate))]
    [ProtoInclude(22, typeof(TimeSpanUpdate))]
    [ProtoInclude(23, typeof(GuidUpdate))]
    [ProtoInclude(24, typeof(PerfDataUpdate))]
    [ProtoInclude(25, typeof(AggPairUpdate))]
    [ProtoInclude(26, typeof(DefaultUpdate))]
    [ProtoInclude(27, typeof(ProcessAffinityClassUpdate))]
    [ProtoInclude(28, typeof(MemorySizeClassUpdate))]
    [ProtoInclude(29, typeof(paELEntryTypeUpdate))]
    public abstract class PropertyUpdate
    {
        [DataMember]
        [ProtoMember(1)]
        public string PropertyName { get; set; }

        public abstract object Value { get; set; }

        public virtual void SetValue(object value)
        {
            Value = value;
        }

        public override string ToString()
        {
            return PropertyName + "=" + Value;
        }

        public string GetStringValue()
        {
            object current = Value;
            return current == null ? string.Empty : current.ToString();
        }

        /// <summary>
        /// Converts a value to the given type: null stays null, enums and nullable types are
        /// handled, text is parsed with the invariant culture. A value that cannot be converted
        /// throws (FormatException, InvalidCastException or OverflowException).
        /// </summary>
        public static object ConvertValue(object value, Type type)
        {
            if (value == null || type == null || type == typeof(object) || type.IsInstanceOfType(value))
            {
                return value;
            }

            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
            {
                return value;
            }

            string text = value as string;
            if (text != null && text.Length == 0 && target != typeof(string))
            {
                return null;
            }
            if (target.IsEnum)
            {
                return text != null ? Enum.Parse(target, text, true) : Enum.ToObject(target, value);
            }
            if (target == typeof(Guid))
            {
                return text != null ? Guid.Parse(text) : (Guid)value;
            }
            if (target == typeof(TimeSpan))
            {
                return text != null ? TimeSpan.Parse(text, CultureInfo.InvariantCulture) : TimeSpan.FromTicks(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (target == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
