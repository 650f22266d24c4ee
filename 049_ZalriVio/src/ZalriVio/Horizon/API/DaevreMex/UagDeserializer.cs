/*
 * Deserializes response text as XML when the target type is assignable to XmlObject, and as JSON
 * through the base JsonDeserializer for every other type.
 */
using ZalriVio.Horizon.API.Uag;
using System;
using System.IO;
using System.Xml.Serialization;
using log4net;

namespace ZalriVio.Horizon.API.DaevreMex
{
    public class UagDeserializer : JsonDeserializer
    {
        private static readonly ILog _logger = LogManager.GetLogger("ZalriVio.Horizon.API.DaevreMex.XmlDeserializer");

        public UagDeserializer() : base()
        {
        }

        public override T DeserializeObject<T>(string value)
        {
            // Check if the type T inherits from XmlObject
            if (typeof(XmlObject).IsAssignableFrom(typeof(T)))
            {
                try
                {
                    var serializer = new XmlSerializer(typeof(T));
                    using (var reader = new StringReader(value))
                    {
                        return (T)serializer.Deserialize(reader);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error($"XML deserialization failed for type {typeof(T)} Error: {ex.Message}");
                    return default;
                }
            }

            // Fallback to JSON deserialization
            return base.DeserializeObject<T>(value);
        }
    }
}
