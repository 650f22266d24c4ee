/*
 * Data contract carrying a passphrase and a user promotion token.
 */
using System.Runtime.Serialization;

namespace UserManagement.Promotions
{
    [DataContract]
    public class UserAcceptedPromotionRequest
    {
        [DataMember]
        public string Passphrase { get; set; }
        [DataMember]
        public string UserPromotionToken { get; set; }
    }
}
