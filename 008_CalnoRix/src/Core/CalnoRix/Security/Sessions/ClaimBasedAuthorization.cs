/*
 * Produces signed authentication claims and checks their signatures against an RSA public key.
 * GenerateClaim wraps the claim text, stamps the UTC time and hashes the claim's UTF-16 bytes with
 * SHA1. It passes the digest and the hash OID to a caller-supplied signer and stores the result as
 * Base64. ValidateDefaultClaim rehashes the stored Claim with the claim's own HashAlg and verifies
 * the Base64 signature. A failed check or any exception is logged and returns false.
 */
using log4net;
using CalnoRix.Core.CalnoRix.Security.Sessions.Data;
using CalnoRix.Core.CalnoRix.Security.Sessions.Services;
using System;
using System.Security.Cryptography;
using System.Text;

namespace CalnoRix.Core.CalnoRix.Security.Sessions
{
    public class ClaimBasedAuthorization : IClaimBasedAuthorization
    {
        private static readonly ILog m_Logger = LogManager.GetLogger("ClaimBasedAuthorization");

        public ClaimBasedAuthorization()
        {
        }

        public AuthenticationClaim GenerateClaim(string claim, string sessionId, Func<byte[], string, byte[]> signer)
        {
            AuthenticationClaim authenClaim = new AuthenticationClaim() {
                Claim = claim,
                SessionId = sessionId
            };
            // The signature covers the wrapped text, and validation hashes Claim exactly as
            // stored.
            authenClaim.Claim = authenClaim.WrapClaim();
            authenClaim.TimetampUTC = DateTime.UtcNow;
            // The algorithm name is saved on the claim so that validation selects the same hash.
            authenClaim.HashAlg = "SHA1";
            HashAlgorithm _hashAlg = HashAlgorithm.Create(authenClaim.HashAlg);
            string _oidHashAlg = CryptoConfig.MapNameToOID(authenClaim.HashAlg);
            // Both methods must encode with UTF-16 (Encoding.Unicode), or the digests will differ.
            byte[] _data = Encoding.Unicode.GetBytes(authenClaim.Claim);
            byte[] _claimByte = _hashAlg.ComputeHash(_data);
            byte[] _sigByte = signer(_claimByte, _oidHashAlg);
            authenClaim.Signature = Convert.ToBase64String(_sigByte);
            return authenClaim;
        }

        public bool ValidateDefaultClaim(AuthenticationClaim claim, RSACryptoServiceProvider orgPubKey)
        {
            try
            {
                string alg = claim.HashAlg;
                byte[] dataArr = Encoding.Unicode.GetBytes(claim.Claim);
                // A malformed Base64 signature throws FormatException, which the catch block turns
                // into false.
                byte[] sigArr = Convert.FromBase64String(claim.Signature);
                // HashAlgorithm.Create returns null for an unknown name, and the resulting
                // exception is caught below.
                byte[] digestArr = HashAlgorithm.Create(alg).ComputeHash(dataArr);
                bool isValid = orgPubKey.VerifyHash(digestArr, CryptoConfig.MapNameToOID(alg), sigArr);
                if (isValid)
                {
                    return true;
                }
                else
                {
                    m_Logger.Error("function=ValidateDefaultClaim success=false org_id=" + claim.OrganizationId + " errorMessage='signature is not valid'");
                    return false;
                }
            }
            catch (Exception ex)
            {
                m_Logger.Error("function=ValidateDefaultClaim success=false org_id=" + claim.OrganizationId + " errorMessage='" + ex.Message + "' stackTrace=" + ex.StackTrace);
                return false;
            }
        }
    }
}
