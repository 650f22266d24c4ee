using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Data
{
    /// <summary>
    /// SMTP email target. To is required and Cc is optional.
    /// </summary>
    [DataContract]
    public class SmtpEmailTriggerActionSettings
    {
        /// <summary>
        ///     The destination address to send the alert to.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string To { get; set; }

        /// <summary>
        ///     The destination address to CC the alert to.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string Cc { get; set; }
    }
}
