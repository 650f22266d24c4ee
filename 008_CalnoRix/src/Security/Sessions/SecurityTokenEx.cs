/*
 * Adds UTC creation and expiration times and an IP address to SecurityToken, all serialized as
 * data contract members, and checks expiry against the current UTC time.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.Security.Sessions
{
    [DataContract]
    public class SecurityTokenEx : SecurityToken
    {
        private DateTime creationTimeUtc;

        private DateTime expirationTimeUtc;

        private String ipAddress;

        public SecurityTokenEx()
        {
        }

        [DataMember]
        public DateTime CreationTimeUTC { get => creationTimeUtc; set => creationTimeUtc = value; }

        [DataMember]
        public DateTime ExpirationTimeUTC { get => expirationTimeUtc; set => expirationTimeUtc = value; }

        [DataMember]
        public String IPAddress { get => ipAddress; set => ipAddress = value; }

        public Boolean IsExpired() => DateTime.Now.ToUniversalTime() > ExpirationTimeUTC;

        /// <summary>
        /// Reports whether the token will have expired after the interval. For example, with expiry
        /// at 12:10 UTC, now 12:00 and a 15-minute interval, 12:15 &gt; 12:10 gives true.
        /// </summary>
        public Boolean IsExpiredIn(TimeSpan interval) => (DateTime.Now.ToUniversalTime()).Add(interval) > ExpirationTimeUTC;
    }
}
