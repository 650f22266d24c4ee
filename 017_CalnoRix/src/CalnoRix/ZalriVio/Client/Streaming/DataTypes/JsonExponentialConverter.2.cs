/*
 * Writes float values as fixed-point strings and passes every other value to the serializer; reads
 * any token value back as a float.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class JsonExponentialConverter : JsonConverter
    {
        public JsonExponentialConverter()
        {
        }

        public override bool CanRead => true; //for deserialization

        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
        {
            float floatValue;
            if (value is float)
            {
                floatValue = (float) value;
            }
            else
            {
                serializer.Serialize(writer, value);
                return;
            }

            // The "F" format uses the current culture's decimal digits, two in many cultures, so
            // 3.14159f becomes the string "3.14" and 1.5e-7f becomes "0.00".
            serializer.Serialize(writer, floatValue.ToString("F"));
        }

        public override Object ReadJson(JsonReader reader, Type objectType, Object existingValue,
            JsonSerializer serializer)
        {
            var obj = reader.Value.ToString();

            float floatValue;
            // Parsing uses the invariant culture and accepts exponents such as "1.5E-3"; when
            // parsing fails, floatValue stays 0 and 0 is returned.
            float.TryParse(obj.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out floatValue);
            return floatValue;
        }
    }
}
