/*
 * Deserializes JSON strings with Json.NET, logging any failure and returning the type's default
 * value instead of throwing.
 */
using ZalriVio.Horizon.API.Interfaces;
using log4net;
using Newtonsoft.Json;
using System;

namespace ZalriVio.Horizon.API.DaevreMex
{
    public class JsonDeserializer : IDeserializer
    {
        public JsonDeserializer()
        {
        }

        private static readonly ILog Log = LogManager.GetLogger(typeof(JsonDeserializer).FullName);
        public virtual T DeserializeObject<T>(string value)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(value);
            }
            catch (Exception ex)
            {
                Log.Error($"Json deserialization failed for type {typeof(T)}. Error: {ex.Message}");
                // On failure callers get null or zero, which they cannot tell apart from JSON that
                // deserializes to that value.
                return default(T);
            }
        }
    }
}
