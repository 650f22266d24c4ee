/*
 * Data contract carrying two environment hash infos, the current and the selected one, plus a
 * passphrase; its constructor sets nothing, so all members start null.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class GetTrustingInfoRequest
    {
        public GetTrustingInfoRequest()
        {
        }

        [DataMember]
        public EnvironmentHashInfo oCurrentEnvironmentHashInfo { get; set; }
        [DataMember]
        public EnvironmentHashInfo oSelectedEnvironmentHashInfo { get; set; }
        [DataMember]
        public string Passphrase { get; set; }
    }
}
