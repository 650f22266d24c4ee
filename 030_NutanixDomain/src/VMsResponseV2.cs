/*
 * Reads entities as VMachineV2 objects, hiding the base Entities property, and returns them as
 * BaseEntity elements.
 */
using Newtonsoft.Json;

namespace NutanixDomain
{
    public class VMsResponseV2 : BaseNutanixResponse
    {
        [JsonProperty(PropertyName = "entities")]
        new public VMachineV2[] Entities { get; set; }

        public override BaseEntity[] getEntities()
        {
            return this.Entities;
        }
    }
}
