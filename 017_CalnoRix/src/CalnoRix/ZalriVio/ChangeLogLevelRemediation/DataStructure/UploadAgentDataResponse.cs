using System.ServiceModel;

namespace CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure
{
    /// <summary>
    /// Whether the receiver took the agent's upload request.
    /// </summary>
    [MessageContract]
    public class UploadAgentDataResponse
    {
        [MessageBodyMember]
        public bool Success { get; set; }
    }
}
