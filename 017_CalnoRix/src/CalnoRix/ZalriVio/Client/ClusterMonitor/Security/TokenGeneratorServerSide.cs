/*
 * Issues and checks signed JWTs for monitor authentication on the server side. GenerateToken wraps
 * a MonitorAuthenticationClaim into a single claim and places it in a MonitorTokenModel. It signs
 * the token with an HMAC-SHA256 key that each generator creates at random when it is constructed.
 * IsTokenValid checks a token against that same in-memory key and counts missing and rejected
 * tokens in the shared MonitorAuthStats. Because the key exists only in the instance, a token
 * validates only on the generator that issued it, and a new instance rejects all earlier tokens.
 * Failures surface as exceptions, and GenerateToken's surface as WCF faults.
 */
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Reflection;
using System.Security.Claims;
using System.ServiceModel;
using System.Threading;
using System.Web.Security;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Security
{
    /// <summary>
    /// Plain holder for a token, a success flag and a reason. All three can be set freely and start
    /// at their default values.
    /// </summary>
    public class TokenGettingResult
    {

        private string _token;
        private bool _success;
        private string _reason;

        public TokenGettingResult()
        {
        }

        public string Token
        {
            get { return _token; }
            set { _token = value; }
        }

        public bool Success
        {
            get { return _success; }
            set { _success = value; }
        }

        public string Reason
        {
            get { return _reason; }
            set { _reason = value; }
        }
    }

    /// <summary>
    /// Token generator for the server side.
    /// </summary>
    public class TokenGeneratorServerSide : ITokenGeneratorServerSide
    {

        private readonly MonitorAuthStats _stats;
        /// <summary>
        /// Eighteen random characters, at least two of them non-alphanumeric, are UTF-8 encoded and
        /// stored as Base64. GetKey decodes them back into an 18-byte (144-bit) symmetric key,
        /// which stays fixed for the life of the instance.
        /// </summary>
        private readonly string _key = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Membership.GeneratePassword(18, 2)));
        private string _localMonitorId;

        public TokenGeneratorServerSide(MonitorAuthStats stats)
        {
            _stats = stats;
        }

        public MonitorAuthStats Stats => _stats;

        public string LocalMonitorId
        {
            get => _localMonitorId;
            set => _localMonitorId = value;
        }

        /// <summary>
        /// Returns the compact serialized JWT. Any failure, including a null claim, which throws
        /// inside CreateTokenModel, is rethrown as a FaultException carrying the method name and
        /// the original message, so WCF clients receive a typed fault.
        /// </summary>
        public string GenerateToken(MonitorAuthenticationClaim authenticationClaim)
        {
            try
            {
                var tokenModel = CreateTokenModel(authenticationClaim);

                if (tokenModel?.Claims == null || tokenModel.Claims.Length == 0)
                {
                    throw new Exception("No Claims were found.");
                }

                var tokenDescriptor = new SecurityTokenDescriptor
                {
                    Subject = new ClaimsIdentity(tokenModel.Claims),
                    SigningCredentials = new SigningCredentials(GetKey(), tokenModel.SecurityAlgorithm)
                };

                var tokenHandler = new JwtSecurityTokenHandler();
                // With default times turned off, the token carries no issued-at, not-before or
                // expiry claims. Validation also skips lifetime checks, so a token stays valid for
                // as long as this instance keeps its key.
                tokenHandler.SetDefaultTimesOnTokenCreation = false;
                var token = tokenHandler.CreateToken(tokenDescriptor);
                return tokenHandler.WriteToken(token);
            }
            catch (Exception ex)
            {
                throw new FaultException<MonitorAuthenticationFault>(new MonitorAuthenticationFault { Method = MethodBase.GetCurrentMethod().Name, Message = ex.Message }, new FaultReason(ex.Message));
            }
        }

        /// <summary>
        /// Never returns false: it either returns true or throws, so callers must treat an
        /// exception as rejection. Null or empty tokens count as missing, and any validation
        /// failure counts as rejected. The Stats fields are incremented atomically so that
        /// concurrent calls do not lose counts.
        /// </summary>
        public bool IsTokenValid(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                Interlocked.Increment(ref Stats.MissingTokens);

                throw new Exception("No token to validate.");
            }

            try
            {
                var validationParameters = GetValidationParameters();

                SecurityToken validatedToken;
                ClaimsPrincipal result = new JwtSecurityTokenHandler().ValidateToken(token, validationParameters, out validatedToken);
            }
            catch (Exception ex)
            {
                int rejectedTokens = Interlocked.Increment(ref Stats.RejectedTokens);

                throw new Exception($"Token didn't pass validation: {ex.Message}", ex);
            }

            return true;
        }

        /// <summary>
        /// Created the key needed for the token.
        /// </summary>
        /// <returns></returns>
        private SecurityKey GetKey()
        {
            // Reverses the Base64 step in the field initializer and yields the raw password bytes.
            // Signing and validation both call this method, so they share the same key.
            var key = Convert.FromBase64String(_key);
            return new SymmetricSecurityKey(key);
        }

        /// <summary>
        /// Created the validation parameters needed for the token.
        /// </summary>
        /// <returns></returns>
        private TokenValidationParameters GetValidationParameters()
        {
            // Only the signature is checked against this instance's key; lifetime, issuer and
            // audience are not validated.
            return new TokenValidationParameters()
            {
                ValidateLifetime = false,
                ValidateIssuer = false,
                ValidateAudience = false,
                IssuerSigningKey = GetKey()
            };
        }

        /// <summary>
        /// Creates the token model.
        /// </summary>
        /// <param name="authenticationClaim">The authentication claim model.</param>
        private MonitorTokenModel CreateTokenModel(MonitorAuthenticationClaim authenticationClaim)
        {
            // The whole authentication claim travels as one string claim of type "claim", whose
            // value is produced by WrapClaim.
            var claims = new List<Claim>()
            {
                new Claim("claim", authenticationClaim.WrapClaim())
            };

            return new MonitorTokenModel
            {
                Claims = claims.ToArray(),
            };
        }
    }

    /// <summary>
    /// Describes a token before signing: the claims to embed and the algorithm name passed to
    /// SigningCredentials.
    /// </summary>
    public class MonitorTokenModel : IMonitorTokenModel
    {
        private int _expireMinutes;

        private Claim[] _claims;

        /// <summary>
        /// The XML-DSig identifier for HMAC-SHA256, which matches the symmetric key that GetKey
        /// produces.
        /// </summary>
        private string _securityAlgorithm = "http://www.w3.org/2001/04/xmldsig-more#hmac-sha256";

        public MonitorTokenModel()
        {
        }

        /// <summary>
        /// Newtonsoft.Json serializes these properties under snake_case names.
        /// </summary>
        [JsonProperty("security_algorithm")]
        public string SecurityAlgorithm
        {
            get { return _securityAlgorithm; }
            set { _securityAlgorithm = value; }
        }



        [JsonProperty("expire_minutes")]
        public int ExpireMinutes
        {
            get { return _expireMinutes; }
            set { _expireMinutes = value; }
        }

        [JsonProperty("claims")]
        public Claim[] Claims
        {
            get { return _claims; }
            set { _claims = value; }
        }


    }
}
