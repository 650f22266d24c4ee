using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// A node's answer for one action or message it was asked to start.
    /// </summary>
    [DataContract]
    public class ExecuteActionResponse
    {
        [DataMember]
        public string ActionId { get; set; }

        [DataMember]
        public bool HasErrors { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }

        [DataMember]
        public int ErrorCode { get; set; }
    }
}
