using System.Runtime.Serialization;
using CalnoRix.Core.CalnoRix.Security.Sessions.Data;

namespace CalnoRix.ZalriVio.Communication.DataContracts
{
    /// <summary>
    /// A user's claim that a monitor signs for one agent machine: the signed claim with the
    /// certificate thumbprint or the hash of the organization key pair that signed it.
    /// </summary>
    [DataContract]
    public class AuthorizedClaim : AuthenticationClaim
    {
        [DataMember]
        public string Thumbprint { get; set; }

        [DataMember]
        public string KeypairHash { get; set; }

        [DataMember]
        public string TargetMachine { get; set; }
    }
}
