/*
 * Request message for the data contract serializer, carrying a passphrase string and a user Guid.
 */
using System;
using System.Runtime.Serialization;

namespace License.WS.Shared.ZalriVioManager
{
    [DataContract]
    public class GetUserOfflinesRequest
    {
        [DataMember]
        public string Passphrase { get; set; }

        [DataMember]
        public Guid UserId { get; set; }
    }
}
