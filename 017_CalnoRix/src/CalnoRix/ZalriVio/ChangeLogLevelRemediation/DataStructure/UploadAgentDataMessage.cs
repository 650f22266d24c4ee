using System.IO;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure
{
    /// <summary>
    /// An agent's archive of logs for a remediation request: the identifiers go as headers, the
    /// archive as the streamed body.
    /// </summary>
    [MessageContract]
    public class UploadAgentDataMessage
    {
        [MessageHeader]
        public string OrgId { get; set; }

        [MessageHeader]
        public string RequestId { get; set; }

        [MessageHeader]
        public string EncryptedRequestId { get; set; }

        [MessageHeader]
        public string RemediationUploaderUrl { get; set; }

        [MessageHeader]
        public string ChannelID { get; set; }

        [MessageBodyMember]
        public Stream FileStream { get; set; }
    }
}
