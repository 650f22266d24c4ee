using ProtoBuf;

namespace ZalriVio.StreamingSchema.Contracts
{
    /// <summary>
    /// Asks the streaming schema service for the current schema version of an organization's
    /// monitor version.
    /// </summary>
    [ProtoContract]
    public class GetSchemaVersionRequest
    {
        [ProtoMember(1)]
        public string MonitorVer { get; set; }

        [ProtoMember(2)]
        public string OrgId { get; set; }
    }
}
