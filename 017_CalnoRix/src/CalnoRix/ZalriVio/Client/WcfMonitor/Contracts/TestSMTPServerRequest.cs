using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    /// <summary>
    /// Asks the monitor to send a test message to an address through an SMTP server.
    /// </summary>
    [DataContract]
    public class TestSMTPServerRequest : MonitorBaseRequest
    {
        [DataMember]
        public string SendTo { get; set; }

        [DataMember]
        public LocalSMTPServerSettings oSMTPServer { get; set; }
    }
}
