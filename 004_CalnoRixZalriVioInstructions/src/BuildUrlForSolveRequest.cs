using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Asks the instructions service for the web address of the organization's real-time
    /// dashboard, for the signed-in user.
    /// </summary>
    [DataContract]
    public class BuildUrlForSolveRequest
    {
        [DataMember]
        public Guid OrgId { get; set; }

        [DataMember]
        public string OrgName { get; set; }

        [DataMember]
        public string EnvId { get; set; }

        [DataMember]
        public string Upn { get; set; }

        [DataMember]
        public SolveRequestType RequestType { get; set; }
    }
}
