using System;
using System.IO;
using System.Reflection;

namespace CalnoRix.FSData
{
    /// <summary>
    /// Writes a header structure field by field in declaration order: simple fields with their
    /// type serializer, nested structures in place, arrays as an Int32 count followed by the
    /// items.
    /// </summary>
    public class StructureSerializer
    {
        public void WriteObject(object obj, IContext context, Stream stream)
        {
            foreach (FieldInfo field in Fields(obj.GetType()))
            {
                WriteValue(field.FieldType, field.GetValue(obj), context, stream);
            }
        }

        public object ReadObject(Stream stream, IContext context, Type type)
        {
            object obj = Activator.CreateInstance(type);
            foreach (FieldInfo field in Fields(type))
            {
                field.SetValue(obj, ReadValue(field.FieldType, context, stream));
            }
            return obj;
        }

        private void WriteValue(Type type, object value, IContext context, Stream stream)
        {
            if (type.IsArray)
            {
                Array items = (Array)value;
                int count = items == null ? 0 : items.Length;
                SerializationFactory.GetSerializer(System.Data.DbType.Int32).Write(stream, count, context);
                for (int i = 0; i < count; i++)
                {
                    WriteValue(type.GetElementType(), items.GetValue(i), context, stream);
                }
            }
            else if (IsStructure(type))
            {
                WriteObject(value, context, stream);
            }
            else
            {
                SerializationFactory.GetSerializer(SerializationFactory.GetDbType(type)).Write(stream, value ?? string.Empty, context);
            }
        }

        private object ReadValue(Type type, IContext context, Stream stream)
        {
            if (type.IsArray)
            {
                int count = (int)SerializationFactory.GetSerializer(System.Data.DbType.Int32).GetObject(stream, context);
                Array items = Array.CreateInstance(type.GetElementType(), count);
                for (int i = 0; i < count; i++)
                {
                    items.SetValue(ReadValue(type.GetElementType(), context, stream), i);
                }
                return items;
            }
            if (IsStructure(type))
            {
                return ReadObject(stream, context, type);
            }
            object value = SerializationFactory.GetSerializer(SerializationFactory.GetDbType(type)).GetObject(stream, context);
            return type.IsEnum ? Enum.ToObject(type, value) : value;
        }

        private static bool IsStructure(Type type)
        {
            return type.IsValueType && !type.IsPrimitive && !type.IsEnum && type != typeof(Guid) && type != typeof(DateTime) && type != typeof(decimal);
        }

        private static FieldInfo[] Fields(Type type)
        {
            // Declaration order is the metadata order of the fields.
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
    }
}
