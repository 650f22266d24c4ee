/*
 * Validates the PAT, a JWT that an agent presents together with its computer name. Empty inputs
 * are rejected, and a token/name pair validated before returns its cached principal. Otherwise the
 * token's signature, issuer, audience and lifetime are checked against an RSA key fetched from the
 * console on first use and kept in _signKey. The token's computer-name claim must then match the
 * request's name, ignoring case, before the principal is cached. Not-ready environment errors are
 * logged as warnings, other failures are reported to the outbound UI service, and all are
 * rethrown.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions;
using ZalriVio.OutboundSecurity.Contracts;
using ZalriVio.Client.Base;
using log4net;
using Microsoft.IdentityModel.Tokens;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound
{
    /// <summary>
    /// A service that validates the PAT of machines that connect to the Console
    /// </summary>
    internal partial class PatServiceOutbound : PersonalAccessTokenService
    {
        public override async Task<ClaimsPrincipal> ValidateConnectingPat(string jwt, string computerName)
        {
            try
            {
                // These two checks throw InvalidOperationException, not InvalidPatException,
                // unlike the token checks further down.
                if (string.IsNullOrEmpty(jwt))
                {
                    throw new InvalidOperationException("Request does not contain a PAT");
                }

                if (string.IsNullOrEmpty(computerName))
                {
                    throw new InvalidOperationException("Request does not contain computer name");
                }

                // A hit returns at once without re-running signature, lifetime or name checks.
                if (_validatedPatsCache.TryGetValidatedPat(jwt, computerName, out ClaimsPrincipal cachedClaims))
                {
                    return cachedClaims;
                }

                _loggerCore.Debug($"event_name=ValidatingPatForComputer computerName={computerName}");

                // If the fetch throws, _signKey stays null and the next call tries again.
                _signKey = _signKey ?? await GetSigningKeyFromConsole();

                // RequireExpirationTime false lets a token with no expiry pass, while
                // ValidateLifetime still rejects one whose stated expiry or not-before time is out
                // of range.
                var validationParameters = new TokenValidationParameters
                {
                    IssuerSigningKey = _signKey,
                    ValidIssuer = AgentConnectionJwtIssuer,
                    ValidAudience = AgentConnectionJwtAudience,
                    ValidateIssuer = true,
                    ValidateAudience = true,
                    ValidateLifetime = true,
                    RequireExpirationTime = false
                };

                ClaimsPrincipal claimsPrincipalFromJwt;
                try
                {
                    // The lock makes all calls through this shared handler run one at a time.
                    lock (_jwtSecurityTokenHandler)
                    {
                        claimsPrincipalFromJwt = _jwtSecurityTokenHandler.ValidateToken(jwt, validationParameters, out _);
                    }
                }
                catch (Exception ex)
                {
                    // Any failed check, such as a bad signature, wrong issuer or expired token,
                    // surfaces as InvalidPatException with the cause as inner exception.
                    throw new InvalidPatException("PAT is invalid", ex);
                }

                AddClaimsToIdentity(claimsPrincipalFromJwt);

                var computerNameClaim = claimsPrincipalFromJwt.FindFirst(AgentClaimTypes.ComputerName);
                if (computerNameClaim == null)
                {
                    throw new InvalidPatException($"PAT does not have {AgentClaimTypes.ComputerName} claim");
                }

                var computerNameFromJwt = computerNameClaim.Value;
                // Example: a token issued for "PC-01" is accepted for a request naming "pc-01".
                if (!string.Equals(computerNameFromJwt, computerName, StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidPatException($"Computer name from PAT ({computerNameFromJwt}) does not match request computer name ({computerName})");
                }

                // Caching happens only after every check has passed, so rejected tokens are never
                // cached.
                _validatedPatsCache.AddValidatedPat(jwt, computerName, claimsPrincipalFromJwt);
                _loggerCore.Debug($"event_name=ValidatedPatForComputer computerName={computerName}");
                return claimsPrincipalFromJwt;
            }
            catch (OutboundEnvironmentIsNotReadyException ex)
            {
                // This case is not reported to the outbound UI service.
                _loggerCore.Warn($"event_name=OutboundEnvironmentIsNotReadyException message={ex.Message}");
                throw;
            }
            catch (Exception ex)
            {
                _outboundUiService.LogOutboundError("PAT validation failed", null, computerName, ex);
                throw;
            }
        }

        /// <summary>
        /// Each fetch gets a fresh correlation id so its two log lines can be matched. The key
        /// arrives as an RSA XML string and is wrapped for token validation.
        /// </summary>
        private async Task<RsaSecurityKey> GetSigningKeyFromConsole()
        {
            var correlationId = Guid.NewGuid();
            _loggerCore.Info($"event_name=GettingPatValidationKey correlationId={correlationId}");
            var getKeyResponse = await GetOutboundSecurityManager().GetPatValidationKey(correlationId);
            _loggerCore.Info($"event_name=GotPatValidationKey correlationId={correlationId}");

            var validationKeyAsString = getKeyResponse.Data.ValidationKey;

            RSA publicKey = RSA.Create();
            publicKey.FromXmlString(validationKeyAsString);

            return new RsaSecurityKey(publicKey);
        }
    }
}
