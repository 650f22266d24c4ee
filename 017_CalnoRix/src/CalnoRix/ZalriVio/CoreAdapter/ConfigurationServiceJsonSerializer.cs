using CalnoRix.Configuration;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    /// <summary>
    /// Writes configuration models to JSON as the configuration service stores them, and reads
    /// them back through their constructors.
    /// </summary>
    public class ConfigurationServiceJsonSerializer : IJsonSerializer
    {
        public string SerializeToJson(object model)
        {
            return JsonConvert.SerializeObject(model);
        }

        public T DeserializeFromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
