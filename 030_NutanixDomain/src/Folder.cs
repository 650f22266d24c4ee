using Newtonsoft.Json;

namespace NutanixDomain
{
    /// <summary>
    /// One cluster, shown as a folder; its Uuid is the cluster id that hosts refer to.
    /// </summary>
    public class Folder : BaseEntity, IRecordidentifier
    {
        public NutanixEnums.EntityType Type { get; } = NutanixEnums.EntityType.Folder;

        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("ntp_servers")]
        public string[] NtpServers { get; set; }

        /// <summary>
        /// Filled from the separate HA reply, not from the cluster reply.
        /// </summary>
        public string HaState { get; set; }

        public bool? FailoverEnabled { get; set; }
    }

    public class FolderResponse : BaseNutanixResponse
    {
        [JsonProperty("entities")]
        public Folder[] Entities { get; set; }

        public override BaseEntity[] getEntities()
        {
            return Entities;
        }
    }
}
