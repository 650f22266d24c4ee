using Newtonsoft.Json;

namespace NutanixDomain
{
    public class HostResponse : BaseNutanixResponse
    {
        [JsonProperty("entities")]
        public Host[] Entities { get; set; }

        public override BaseEntity[] getEntities()
        {
            return Entities;
        }
    }
}
