using System;
using System.Globalization;

namespace CalnoRix.Reflection
{
    /// <summary>
    /// Writes a simple value (a primitive, string, decimal, date, Guid, byte array or DBNull) as
    /// text that keeps its type, and reads it back, so values can cross a web service as strings.
    /// Null stays null; a SqlDateTime goes as its date, or as DBNull when it is SQL NULL.
    /// </summary>
    public static class PrimitiveTypeResolver
    {
        private const char Separator = ':';

        public static string Serialize(object value)
        {
            if (value == null)
                return null;
            if (value is System.Data.SqlTypes.SqlDateTime sqlDate)
                value = sqlDate.IsNull ? (object)DBNull.Value : sqlDate.Value;
            if (value is DBNull)
                return "DBNull" + Separator;
            if (value is Guid)
                return "Guid" + Separator + ((Guid)value).ToString("D");
            if (value is byte[])
                return "Bytes" + Separator + Convert.ToBase64String((byte[])value);
            if (value is DateTime)
                return TypeCode.DateTime.ToString() + Separator + ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            if (value is double || value is float)
                return ((IConvertible)value).GetTypeCode().ToString() + Separator + ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture);

            IConvertible convertible = value as IConvertible;
            if (convertible == null)
                throw new ArgumentException("Only simple values can be serialized, not " + value.GetType().FullName);
            return convertible.GetTypeCode().ToString() + Separator + convertible.ToString(CultureInfo.InvariantCulture);
        }

        public static object Desrialize(string text)
        {
            if (text == null)
                return null;
            int separator = text.IndexOf(Separator);
            if (separator < 0)
                throw new FormatException("Not a serialized value: " + text);
            string kind = text.Substring(0, separator);
            string value = text.Substring(separator + 1);

            switch (kind)
            {
                case "DBNull":
                    return DBNull.Value;
                case "Guid":
                    return new Guid(value);
                case "Bytes":
                    return Convert.FromBase64String(value);
                case "DateTime":
                    return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            TypeCode typeCode = (TypeCode)Enum.Parse(typeof(TypeCode), kind);
            return Convert.ChangeType(value, typeCode, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The code of a value's type: Empty for null, TimeSpan, DateTime, the System.TypeCode of a
        /// primitive, string or decimal, and Object for any other type (enums included).
        /// </summary>
        public static PrimitiveTypeCode GetTypeCode(object value)
        {
            if (value == null)
                return PrimitiveTypeCode.Empty;
            if (value is TimeSpan)
                return PrimitiveTypeCode.TimeSpan;
            if (value is DateTime)
                return PrimitiveTypeCode.DateTime;
            Type type = value.GetType();
            if (type.IsEnum || !(type.IsPrimitive || value is string || value is decimal || value is DateTime || value is DBNull))
                return PrimitiveTypeCode.Object;
            return (PrimitiveTypeCode)Type.GetTypeCode(type);
        }

        public static Type GetTypeFromCode(PrimitiveTypeCode typeCode)
        {
            switch (typeCode)
            {
                case PrimitiveTypeCode.Empty: return null;
                case PrimitiveTypeCode.Object: return typeof(object);
                case PrimitiveTypeCode.DBNull: return typeof(DBNull);
                case PrimitiveTypeCode.Boolean: return typeof(bool);
                case PrimitiveTypeCode.Char: return typeof(char);
                case PrimitiveTypeCode.SByte: return typeof(sbyte);
                case PrimitiveTypeCode.Byte: return typeof(byte);
                case PrimitiveTypeCode.Int16: return typeof(short);
                case PrimitiveTypeCode.UInt16: return typeof(ushort);
                case PrimitiveTypeCode.Int32: return typeof(int);
                case PrimitiveTypeCode.UInt32: return typeof(uint);
                case PrimitiveTypeCode.Int64: return typeof(long);
                case PrimitiveTypeCode.UInt64: return typeof(ulong);
                case PrimitiveTypeCode.Single: return typeof(float);
                case PrimitiveTypeCode.Double: return typeof(double);
                case PrimitiveTypeCode.Decimal: return typeof(decimal);
                case PrimitiveTypeCode.DateTime: return typeof(DateTime);
                case PrimitiveTypeCode.String: return typeof(string);
                case PrimitiveTypeCode.TimeSpan: return typeof(TimeSpan);
                default: throw new ArgumentOutOfRangeException("typeCode", typeCode, "Unknown type code.");
            }
        }
    }
}
