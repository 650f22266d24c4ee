/*
 * Converts TriggersPortingData to indented JSON and back using one shared settings object, so
 * reading expects exactly the format that writing produces. The settings write only properties
 * marked with IncludeIntoTriggersExportAttribute, turn keyed configuration collections into
 * arrays, write enums as their names, and write string-keyed pairs as their value objects.
 */
using Newtonsoft.Json;
using CalnoRix.Configuration;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    #region Declarations

    public static class TriggersJsonSerializer
    {
        private static readonly JsonSerializerSettings ExportSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new TriggersExportContractResolver(),
            Converters = new JsonConverter[]
            {
                new Newtonsoft.Json.Converters.StringEnumConverter(),
                new KeyValueJsonConverter()
            },
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };
        #endregion "Declarations"

        #region Serialization

        public static string Serialize(TriggersPortingData triggersData)
        {
            return JsonConvert.SerializeObject(
                triggersData,
                formatting: Formatting.Indented,
                ExportSerializerSettings);
        }

        public static TriggersPortingData Deserialize(string json)
        {
            return JsonConvert.DeserializeObject<TriggersPortingData>(
                json,
                ExportSerializerSettings);
        }
        #endregion "Serialization"
    }
}
