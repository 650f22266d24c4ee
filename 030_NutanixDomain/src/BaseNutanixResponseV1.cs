using Newtonsoft.Json;

namespace NutanixDomain
{
    /// <summary>
    /// Base of the v1 list replies, whose metadata uses camelCase names.
    /// </summary>
    public abstract class BaseNutanixResponseV1 : BaseNutanixResponse
    {
        [JsonProperty("metadata")]
        new public MetadataV1 Metadata { get; set; }
    }
}
