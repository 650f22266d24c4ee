/*
 * Lets a string property hold raw JSON. On write, the string is emitted verbatim as JSON; on read,
 * the whole token, object or array included, is captured as its JSON text, and JSON null reads
 * back as a null string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Schema
{
    public class RawConverter : JsonConverter
    {
        public RawConverter() { }

        public override bool CanConvert(System.Type objectType)
        {
            return objectType == typeof(string);
        }

        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            if(reader.TokenType == JsonToken.Null)
                return null;

            return JRaw.Create(reader).ToString();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            string json = (string) value;
            writer.WriteRawValue(json);
        }
    }
}
