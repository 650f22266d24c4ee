/*
 * A Json.NET converter that writes float values as fixed-point strings and reads any token back as
 * a float.
 */
using Newtonsoft.Json;

using System;
using System.Globalization;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
	public class JsonExponentialConverter : JsonConverter
	{
		public override bool CanRead
		{
			get { return true; }
		}

		/// <summary>
		/// Accepts every type, so whether the converter runs depends only on where it is attached
		/// or registered.
		/// </summary>
		public override bool CanConvert(Type objectType)
		{
			return true;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			float number;

			if (value is float)
			{
				number = (float)value;
			}
			else
			{
				// Values that are not floats are serialized normally.
				serializer.Serialize(writer, value);
				return;
			}
			// "F" uses the current culture and its default decimal digits, two in the invariant
			// culture, so 1234.567f is written as the string "1234.57" rather than as a JSON
			// number.
			serializer.Serialize(writer, number.ToString("F"));

		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
			JsonSerializer serializer)
		{
			float result;
			// Parses the token's text with NumberStyles.Any and the invariant culture. If parsing
			// fails, TryParse leaves result at 0, and that 0 is returned.
			bool success = float.TryParse(reader.Value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out result);

			return result;
		}
	}
}
