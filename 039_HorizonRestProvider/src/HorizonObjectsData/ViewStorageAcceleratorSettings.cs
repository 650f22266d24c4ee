/*
 * Data model pairing an on/off accelerator flag with disk types held as a single string, each
 * bound to its JSON key.
 */
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    public class ViewStorageAcceleratorSettings
    {
        [JsonProperty("use_view_storage_accelerator")]
        public bool UseViewStorageAccelerator { get; set; }

        [JsonProperty("view_storage_accelerator_disk_types")]
        public string ViewStorageAcceleratorDiskTypes { get; set; }
    }
}
