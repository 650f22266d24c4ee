using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// A mail the service sends straight to the given addresses; Type names the mail's template
    /// and Paramaters fills it.
    /// </summary>
    [DataContract]
    public class ExpertActionAddedRequest : BaseRequest
    {
        [DataMember]
        public int Type { get; set; }
        [DataMember]
        public List<string> Emails { get; set; }
        [DataMember]
        public string Paramaters { get; set; }
        [DataMember]
        public string Subject { get; set; }
        [DataMember]
        public string Message { get; set; }
    }
}
