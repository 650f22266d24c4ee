/*
 * Writes a value's ToString() text straight into JSON output as raw JSON for string-typed members,
 * so text that already holds JSON is embedded as-is instead of quoted.
 */
using Newtonsoft.Json;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.Adapters
{
    public class RawJsonConverter : JsonConverter
    {
        // 序列化
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A null value throws here because ToString() is called on it.
            writer.WriteRawValue(value.ToString());
        }

        // 反序列化
        // 当前属性为仅序列化，所以这里不进行操作
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(string).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// CanRead false keeps the serializer from calling ReadJson, so this converter only writes.
        /// </summary>
        public override bool CanRead => false;
    }
}
