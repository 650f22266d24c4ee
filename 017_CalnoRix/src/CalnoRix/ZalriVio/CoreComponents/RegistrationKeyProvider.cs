/*
 * Builds registration keys as JWTs that carry a random "key" claim and an "orgId" claim. No
 * signing credentials are passed to the token; the handler serializes it to its compact string
 * form.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class RegistrationKeyProvider : IRegistrationKeyProvider
    {
        public RegistrationKeyProvider()
        {
        }

        public string GenerateRegistrationKey(string organizationId)
        {
            var claims = new[]
            {
                new Claim("key", GenerateRandmString()),
                new Claim("orgId", organizationId)
            };
            var token = new JwtSecurityToken(claims: claims);
            return new JwtSecurityTokenHandler().WriteToken(token);
        }

        private static string GenerateRandmString()
        {
            using (RNGCryptoServiceProvider cryptoServiceProvider = new RNGCryptoServiceProvider())
            {
                // 64 bytes encode to 88 Base64 characters: 21 full 3-byte groups plus one leftover
                // byte, padded with "==".
                byte[] randomBytes = new byte[64];
                cryptoServiceProvider.GetBytes(randomBytes);
                return Convert.ToBase64String(randomBytes);
            }
        }
    }
}
