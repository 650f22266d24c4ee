using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.ClientMetrics
{
    /// <summary>
    /// Whether an agent measures client metrics, and until when.
    /// </summary>
    [DataContract]
    [Serializable]
    public class ClientMetricsSettings
    {
        [DataMember]
        public bool Enabled { get; set; }

        [DataMember]
        public DateTime ExpirationDate { get; set; }
    }
}
