/*
 * Serializes any object to indented JSON text through Newtonsoft.Json's JsonConvert.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.Incidents.IncidentReporterDispatcher
{
    public static class JsonHelper
    {
        public static string ConvertToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.Indented);
        }
    }
}
