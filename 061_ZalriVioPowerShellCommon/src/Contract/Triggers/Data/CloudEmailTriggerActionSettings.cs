using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Data
{
    /// <summary>
    /// Cloud email target; the one address is required.
    /// </summary>
    [DataContract]
    public class CloudEmailTriggerActionSettings
    {
        /// <summary>
        ///     The destination address to send the alert to.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string EmailTo { get; set; }
    }
}
