using System;
using System.Collections.Generic;
using System.Data;

namespace CalnoRix.FSData
{
    /// <summary>
    /// The serializer and the stored size of each database type. Text is stored as an 8-byte
    /// reference into the string catalog, so every field of a table row has a fixed size.
    /// </summary>
    public static class SerializationFactory
    {
        private static readonly Dictionary<DbType, TypeSerializer> serializers = new Dictionary<DbType, TypeSerializer>
        {
            { DbType.DateTime, new FTI() },
            { DbType.Byte, new HTI() },
            { DbType.Binary, new ITI() },
            { DbType.Int16, new KTI() },
            { DbType.String, new LTI() },
            { DbType.Boolean, new MTI() },
            { DbType.Double, new NTI() },
            { DbType.UInt64, new QTI() },
            { DbType.Guid, new RTI() },
            { DbType.UInt16, new TTI() },
            { DbType.Int32, new VTI() },
            { DbType.Int64, new WTI() },
            { DbType.UInt32, new XTI() },
        };

        public static int GetFixedSize(DbType type)
        {
            switch (type)
            {
                case DbType.Byte:
                case DbType.Boolean:
                    return 1;
                case DbType.Int16:
                case DbType.UInt16:
                    return 2;
                case DbType.Int32:
                case DbType.UInt32:
                    return 4;
                case DbType.Int64:
                case DbType.UInt64:
                case DbType.Double:
                case DbType.DateTime:
                case DbType.String:
                    return 8;
                case DbType.Guid:
                    return 16;
                default:
                    throw new NotSupportedException("No fixed size for " + type);
            }
        }

        /// <summary>
        /// The size the header gives, or the type's fixed size when it gives none.
        /// </summary>
        public static int GetFieldSize(FieldHeader header)
        {
            return header.FieldSize > 0 ? header.FieldSize : GetFixedSize(header.FieldType);
        }

        public static TypeSerializer GetSerializer(DbType type)
        {
            TypeSerializer serializer;
            if (!serializers.TryGetValue(type, out serializer))
            {
                throw new NotSupportedException("No serializer for " + type);
            }
            return serializer;
        }

        /// <summary>
        /// The database type a field of the given type is stored as (enums by their underlying
        /// type).
        /// </summary>
        public static DbType GetDbType(Type type)
        {
            if (type.IsEnum)
            {
                type = Enum.GetUnderlyingType(type);
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return DbType.Boolean;
                case TypeCode.Byte: return DbType.Byte;
                case TypeCode.Int16: return DbType.Int16;
                case TypeCode.UInt16: return DbType.UInt16;
                case TypeCode.Int32: return DbType.Int32;
                case TypeCode.UInt32: return DbType.UInt32;
                case TypeCode.Int64: return DbType.Int64;
                case TypeCode.UInt64: return DbType.UInt64;
                case TypeCode.Double: return DbType.Double;
                case TypeCode.DateTime: return DbType.DateTime;
                case TypeCode.String: return DbType.String;
            }
            if (type == typeof(Guid)) return DbType.Guid;
            if (type == typeof(byte[])) return DbType.Binary;
            throw new NotSupportedException("No database type for " + type);
        }
    }
}
