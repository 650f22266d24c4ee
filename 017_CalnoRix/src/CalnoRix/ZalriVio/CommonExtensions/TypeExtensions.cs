using System;

namespace CalnoRix.ZalriVio.CommonExtensions
{
    public static class TypeExtensions
    {
        /// <summary>
        /// True for the integral and floating-point types (a nullable one by its underlying type);
        /// enums, bool, char and strings are not numeric.
        /// </summary>
        public static bool IsNumericType(this Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum)
            {
                return false;
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }
    }
}
