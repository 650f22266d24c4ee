/*
 * Newtonsoft.Json converter that keeps a string property's JSON as raw text. Reading captures the
 * whole token as text, and writing emits the string back unquoted, as JSON.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    public class RawConverter : JsonConverter
    {
        public RawConverter()
        {
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            // JRaw.Create copies the current token, nested objects and arrays included, so a value
            // like {"a":1} becomes the string {"a":1} and a non-string token does not fail.
            return JRaw.Create(reader).ToString();        
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var s = (string)value;
            // WriteRawValue inserts the text as-is, so the string must already be valid JSON.
            writer.WriteRawValue(s);
        }
    }
}
