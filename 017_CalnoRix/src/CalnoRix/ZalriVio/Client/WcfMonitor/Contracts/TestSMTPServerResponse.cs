using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    /// <summary>
    /// Whether the test message went out, and the server's error when it did not.
    /// </summary>
    [DataContract]
    public class TestSMTPServerResponse : MonitorBaseResponse
    {
        [DataMember]
        public bool PassedTest { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
