using System;

namespace CalnoRix.Configuration.Security
{
    /// <summary>
    /// The code under which DefaultDataRenderer writes a value of a type; UnKnown for a type it
    /// has no binary form for.
    /// </summary>
    internal static class SupportedTypeExtensions
    {
        public static SupportedType GetTypeCode(this Type type)
        {
            if (type.IsEnum)
                return SupportedType.ENUM;
            if (type == typeof(TimeSpan))
                return SupportedType.TIMESPAN;

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Int16: return SupportedType.INT16;
                case TypeCode.Int32: return SupportedType.INT32;
                case TypeCode.Single: return SupportedType.SINGLE;
                case TypeCode.Double: return SupportedType.DOUBLE;
                case TypeCode.Boolean: return SupportedType.BOOLEAN;
                case TypeCode.Char: return SupportedType.CHAR;
                case TypeCode.Byte: return SupportedType.BYTE;
                case TypeCode.UInt16: return SupportedType.UINT16;
                case TypeCode.UInt32: return SupportedType.UINT32;
                case TypeCode.Int64: return SupportedType.INT64;
                case TypeCode.UInt64: return SupportedType.UINT64;
                case TypeCode.DateTime: return SupportedType.DATETIME;
                case TypeCode.String: return SupportedType.STRING;
                case TypeCode.SByte: return SupportedType.SBYTE;
                default: return SupportedType.UnKnown;
            }
        }
    }
}
