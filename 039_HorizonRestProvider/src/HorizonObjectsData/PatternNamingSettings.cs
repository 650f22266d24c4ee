/*
 * Maps pattern-based machine naming settings onto snake_case JSON keys. Both int counts read as 0
 * when their keys are missing.
 */
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    public class PatternNamingSettings
    {
        [JsonProperty("naming_pattern")] public string NamingPattern { get; set; }

        [JsonProperty("provisioning_time")] public string ProvisioningTime { get; set; }

        [JsonProperty("max_number_of_machines")]
        public int MaxNumberOfMachines { get; set; }

        [JsonProperty("number_of_spare_machines")]
        public int NumberOfSpareMachines { get; set; }
    }
}
