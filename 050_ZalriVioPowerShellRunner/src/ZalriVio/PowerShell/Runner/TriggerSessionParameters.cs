using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// The session state before and after the change.
    /// </summary>
    [DataContract]
    public class TriggerSessionParameters
    {
        [DataMember]
        public string ValueBefore { get; set; }

        [DataMember]
        public string ValueAfter { get; set; }
    }
}
