using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Data
{
    /// <summary>
    /// Web request settings. The method and the URI are both required.
    /// </summary>
    [DataContract]
    public class WebHookTriggerActionSettings
    {
        /// <summary>
        ///     The HTTP Verb to use for this web request.
        /// </summary>
        [DataMember(IsRequired = true)]
        public WebHookMethodType WebHookHttpMethod { get; set; }

        /// <summary>
        ///     The URL to POST the data to.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string WebHookUri { get; set; }
    }
}
