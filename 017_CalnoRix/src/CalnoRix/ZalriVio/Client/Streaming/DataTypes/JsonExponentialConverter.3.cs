/*
 * A Newtonsoft.Json converter that writes float values as fixed-point strings and reads any token
 * back as a float. It passes non-float values to the serializer unchanged.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class JsonExponentialConverter : JsonConverter
    {        
		public JsonExponentialConverter() : base()
        {
        }

        public override bool CanRead => true;
        public override bool CanConvert(Type objectType)
        {
            // Accepts every type, so the type filtering happens in WriteJson and ReadJson.
            return true;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            float sampleValue;
            if (value is float)
            {
                sampleValue = (float)value;
            }
            else
            {
                serializer.Serialize(writer, value);
                return;
            }
            // "F" uses the current culture's default decimal digits. With two digits, 3.14159f is
            // written as the string "3.14".
            serializer.Serialize(writer, sampleValue.ToString("F"));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            float floatVal;
            // The token text is parsed with the invariant culture. If parsing fails, floatVal
            // stays 0 and 0 is returned.
            float.TryParse(reader.Value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out floatVal);
            return floatVal;
        }
    }
}
