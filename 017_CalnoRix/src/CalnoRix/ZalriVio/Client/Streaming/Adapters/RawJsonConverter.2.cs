/*
 * Writes string values into JSON output as raw text without quoting or escaping, so a string that
 * already holds JSON is emitted as JSON; reading is not supported.
 */
using Newtonsoft.Json;
using System;
using System.Reflection.Emit;

namespace CalnoRix.ZalriVio.Client.Streaming.Adapters
{
    public class RawJsonConverter : JsonConverter
    {
        public RawJsonConverter()
        {
        }

        public override bool CanRead => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // For example, the string {"a":1} is written as an object, not as a quoted string.
            writer.WriteRawValue(value.ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(string).IsAssignableFrom(objectType);
        }
    }
}
