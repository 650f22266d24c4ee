using Newtonsoft.Json;

namespace NutanixDomain
{
    /// <summary>
    /// One storage container, shown as a datastore.
    /// </summary>
    public class Datastore : BaseEntity, IRecordidentifier
    {
        public NutanixEnums.EntityType Type { get; } = NutanixEnums.EntityType.Datastore;

        [JsonProperty("storage_container_uuid")]
        public string Uuid { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class DatastoreResponse : BaseNutanixResponse
    {
        [JsonProperty("entities")]
        public Datastore[] Entities { get; set; }

        public override BaseEntity[] getEntities()
        {
            return Entities;
        }
    }
}
