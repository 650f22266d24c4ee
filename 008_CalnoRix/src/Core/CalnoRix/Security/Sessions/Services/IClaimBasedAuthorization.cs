using System;
using System.Security.Cryptography;
using CalnoRix.Core.CalnoRix.Security.Sessions.Data;

namespace CalnoRix.Core.CalnoRix.Security.Sessions.Services
{
    /// <summary>
    /// Makes claims signed by a signer of the organization's key and checks them against the
    /// organization's public key.
    /// </summary>
    public interface IClaimBasedAuthorization
    {
        AuthenticationClaim GenerateClaim(string claim, string sessionId, Func<byte[], string, byte[]> signer);

        bool ValidateDefaultClaim(AuthenticationClaim claim, RSACryptoServiceProvider orgPubKey);
    }
}
