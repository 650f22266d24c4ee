/*
 * Serializes and deserializes objects as JSON through Newtonsoft.Json, applying one shared
 * settings object whose converter list is supplied at construction.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader
{
    public class JsonDataConverter : IDataConverter
    {
        private readonly JsonSerializerSettings _settings = new JsonSerializerSettings();

        /// <summary>
        /// The given list becomes the settings' converter list as is; calling without one stores
        /// null there.
        /// </summary>
        public JsonDataConverter(IList<JsonConverter> converters = null)
        {
            _settings.Converters = converters;
        }

        public T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value, _settings);
        }

        public string Serialize<T>(T value)
        {
            return JsonConvert.SerializeObject(value, _settings);
        }
    }
}
