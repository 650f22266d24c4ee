/*
 * Holds the claim a client sends to obtain a monitor token, and signs or verifies it. The client
 * sets MonitorId and calls GenerateClaimFromString, which stamps the current UTC time, builds the
 * Claim string from id and ticks, hashes its UTF-16 bytes with SHA1 and stores the provider's
 * signature as Base64. The server calls TryUnwrap to read id and time back from Claim, and
 * Validate to check Signature against the same hash.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Security
{
    public class MonitorAuthenticationClaim
    {
        private const string c_claimHashAlgoName = "SHA1";
        private string m_claim;
        private string m_sessionId;
        private string m_monitorId;
        private string m_signature;
        private string m_claimHash;
        private DateTime m_timeStamp;

        public MonitorAuthenticationClaim()
        {
        }

        [DataMember]
        public string Claim
        {
            get { return m_claim; }
            set { m_claim = value; }
        }

        [DataMember]
        public string SessionId
        {
            get { return m_sessionId; }
            set { m_sessionId = value; }
        }

        [DataMember]
        public string MonitorId
        {
            get { return m_monitorId; }
            set { m_monitorId = value; }
        }

        [DataMember]
        public string Signature
        {
            get { return m_signature; }
            set { m_signature = value; }
        }

        [DataMember]
        public string ClaimHash
        {
            get { return m_claimHash; }
            set { m_claimHash = value; }
        }

        [DataMember]
        public DateTime TimeStampUTC
        {
            get { return m_timeStamp; }
            set { m_timeStamp = value; }
        }

        public void GenerateClaimFromString(IAuthKeyPairProvider authProvider)
        {
            // The timestamp must be set before WrapClaim runs, because the claim string embeds its
            // ticks.
            TimeStampUTC = DateTime.UtcNow;
            Claim = WrapClaim();

            HashAlgorithm hashAlgorithm = HashAlgorithm.Create(c_claimHashAlgoName);
            string algorithmOid = CryptoConfig.MapNameToOID(c_claimHashAlgoName);
            // Encoding.Unicode is UTF-16; Validate must use the same encoding and hash algorithm,
            // or the signature will not verify.
            byte[] claimBytes = Encoding.Unicode.GetBytes(Claim);
            byte[] hashBytes = hashAlgorithm.ComputeHash(claimBytes);
            byte[] signBytes = null;
            signBytes = authProvider.SignHash(
                    hash: hashBytes,
                    hashOid: algorithmOid);
            Signature = Convert.ToBase64String(signBytes);
        }

        public bool Validate(IAuthKeyPairProvider authProvider)
        {
            byte[] claimToVerify = Encoding.Unicode.GetBytes(Claim);
            // Signature must be valid Base64 or FromBase64String throws, and a null Claim or
            // Signature also throws here, so callers catch around this method.
            byte[] sign = Convert.FromBase64String(Signature);

            HashAlgorithm hashAlgorithm = HashAlgorithm.Create(c_claimHashAlgoName);
            byte[] hash = hashAlgorithm.ComputeHash(claimToVerify);

            return authProvider.ValidateHashSign(
                        hash: hash,
                        hashOid: CryptoConfig.MapNameToOID(c_claimHashAlgoName),
                        sign: sign);
        }

        public string WrapClaim()
        {
            // Example: MonitorId "m1" and a timestamp of 100 ticks give "monitor=m1 created=100";
            // the signature covers exactly this text.
            return $"monitor={MonitorId} created={TimeStampUTC.Ticks}";
        }

        public bool TryUnwrap(out string monitorId, out DateTime created)
        {
            monitorId = null;
            created = DateTime.MinValue;
            // The id group stops at the first whitespace and ticks must be digits, so an id
            // containing spaces cannot round-trip. A digit string too large for long fails
            // TryParse and returns false, and ticks above DateTime.MaxValue.Ticks make the
            // DateTime constructor throw.
            Match m = Regex.Match(Claim ?? string.Empty, @"monitor=(?<monitor>[^\s]+) created=(?<created>\d+)");
            if (m.Success)
            {
                monitorId = m.Groups["monitor"].Value;
                if (long.TryParse(m.Groups["created"].Value, out var ticks))
                {
                    created = new DateTime(ticks, DateTimeKind.Utc);
                }
                else
                    return false;
            }
            return m.Success;
        }
    }
}
