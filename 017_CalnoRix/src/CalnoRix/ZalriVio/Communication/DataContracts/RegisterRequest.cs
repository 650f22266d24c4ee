using System.Collections.Generic;
using System.Runtime.Serialization;
using CalnoRix.ZalriVio.AgentsManagement;

namespace CalnoRix.ZalriVio.Communication.DataContracts
{
    /// <summary>
    /// A monitor registers with an agent: the user it works for with that user's signed claims,
    /// the custom fields, the connection options, the branch-name version it knows and whether
    /// the agent is to start monitoring at once.
    /// </summary>
    [DataContract]
    public class RegisterRequest
    {
        [DataMember]
        public paUserInfo UserInfo { get; set; }

        [DataMember]
        public List<AuthorizedClaim> UserTokens { get; set; }

        [DataMember]
        public CustomFieldsCollection CustomFields { get; set; }

        [DataMember]
        public AgentConnectionOptions ConnectionOptions { get; set; }

        [DataMember]
        public long BranchNameVerison { get; set; }

        [DataMember]
        public bool StartMonitoring { get; set; }
    }
}
