using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Runner
{
    [DataContract]
    public class TriggerEventParameters
    {
        [DataMember]
        public string EventSource { get; set; }

        [DataMember]
        public string EventType { get; set; }
    }
}
