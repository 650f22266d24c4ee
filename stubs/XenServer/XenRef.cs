// Stands in for XenAPI.XenRef<T> and XenObject<T> of the XenServer SDK: typed opaque references.
using System;
using Newtonsoft.Json;

namespace XenAPI
{
    public abstract class XenObject<T> where T : XenObject<T>
    {
        /// <summary>The reference the record was read under.</summary>
        public string opaque_ref { get; set; }
    }

    public class XenRef<T> where T : XenObject<T>
    {
        public XenRef(string opaqueRef)
        {
            opaque_ref = opaqueRef;
        }

        public XenRef(T obj)
            : this(obj.opaque_ref)
        {
        }

        public string opaque_ref { get; private set; }

        public override bool Equals(object obj)
        {
            return obj is XenRef<T> other && other.opaque_ref == opaque_ref;
        }

        public override int GetHashCode()
        {
            return opaque_ref == null ? 0 : opaque_ref.GetHashCode();
        }

        public static implicit operator string(XenRef<T> xenRef)
        {
            return xenRef == null ? null : xenRef.opaque_ref;
        }
    }

    /// <summary>Reads and writes any XenRef&lt;T&gt; as its opaque reference string.</summary>
    internal class XenRefConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(XenRef<>);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            string value = reader.Value as string;
            return value == null ? null : Activator.CreateInstance(objectType, value);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue((string)objectType(value).GetProperty("opaque_ref").GetValue(value));
        }

        private static Type objectType(object value)
        {
            return value.GetType();
        }
    }
}
