using ProtoBuf;

namespace ZalriVio.StreamingSchema.Contracts
{
    /// <summary>
    /// Asks the streaming schema service for the schema of an organization's monitor version.
    /// </summary>
    [ProtoContract]
    public class StreamingSchemaRequest
    {
        [ProtoMember(1)]
        public string MonitorVer { get; set; }

        [ProtoMember(2)]
        public string OrgId { get; set; }
    }
}
