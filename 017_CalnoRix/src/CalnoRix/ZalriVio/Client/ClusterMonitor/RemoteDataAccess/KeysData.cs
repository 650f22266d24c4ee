/*
 * Serializable set of keys with an id, a creation time and a lifetime, able to report whether it
 * has expired.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    [DataContractAttribute]
    public class KeysData
    {
        [DataMember]
        public IEnumerable<string> Keys { get; set; }

        [DataMember]
        public TimeSpan ExpiresAfter { get; set; }

        [DataMember]
        public DateTime CreateDateTime { get; set; }

        [DataMember]
        public String Id { get; set; }

        public bool IsExpired()
        {
            // CreateDateTime is compared with UTC now. Created at 10:00 with a 5-minute lifetime,
            // it counts as expired only after 10:05.
            return DateTime.UtcNow - CreateDateTime > ExpiresAfter;
        }
    }
}
