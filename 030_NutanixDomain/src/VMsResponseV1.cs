/*
 * Deserializes the entities array into VMachineV1 objects and returns that same array as
 * BaseEntity elements.
 */
using NutanixDomain;
using Newtonsoft.Json;

namespace NutanixDomain
{
    public class VMsResponseV1 : BaseNutanixResponseV1
    {
        [JsonProperty(PropertyName = "entities")]
        public VMachineV1[] Entities { get; set; }

        public override BaseEntity[] getEntities()
        {
            return this.Entities;
        }
    }
}
