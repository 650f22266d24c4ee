/*
 * Runs the server end of monitor authentication. GetToken takes a signed claim from a client and
 * checks it in a fixed order: format via TryUnwrap, a five-minute clock window, readiness of the
 * key pair and local monitor id, the signature over the claim string, and a case-insensitive match
 * of the claimed monitor id against the local one. Only when every check passes does it ask the
 * server-side token generator for a token. Every outcome comes back as a TokenGettingResult rather
 * than a thrown fault, with Reason naming the first failed check.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Security
{
    /// <summary>
    /// One instance serves all callers and calls may run in parallel, so any state on this object
    /// is shared across threads; this is why the counters below go through Interlocked.
    /// </summary>
    [ServiceBehaviorAttribute(UseSynchronizationContext = false,
                                                        InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class AuthenticationService : IAuthenticationService
    {
        private readonly ITokenGeneratorServerSide m_tokenGeneratorServerSide;
        private readonly List<Guid> m_listOfDeliveredTokens = new List<Guid> { };
        private readonly IAuthKeyPairProvider m_authProvider;

        public AuthenticationService(ITokenGeneratorServerSide tokenGeneratorServerSide, IAuthKeyPairProvider auth)
        {
            m_tokenGeneratorServerSide = tokenGeneratorServerSide;
            m_authProvider = auth;
        }

        /// <summary>
        /// Validates the claim and issues / returns a token to the caller
        /// </summary>
        /// <returns></returns>
        public TokenGettingResult GetToken(MonitorAuthenticationClaim monitorAuthenticationClaim)
        {
            try
            {
                // Parses the monitor id and creation time out of the Claim string, so a null or
                // malformed claim string fails before any cryptographic work. A null claim object
                // throws here instead and is reported by the general catch below.
                if (!monitorAuthenticationClaim.TryUnwrap(out var monitorId, out var created))
                {
                    return new TokenGettingResult()
                    {
                        Token = null,
                        Success = false,
                        Reason = "Invalid claim format"
                    };
                }
                if (!IsClaimTimeStampValid(created))
                {
                    return new TokenGettingResult()
                    {
                        Token = null,
                        Success = false,
                        Reason = "Claim timestamp is not in the allowed range"
                    };
                }
                // Checked before the signature so Validate never runs against a key pair provider
                // that is not initialized, and so the monitor id comparison never meets an empty
                // local id.
                if (IsKeyPairInfoReady() == false)
                {
                    return new TokenGettingResult()
                    {
                        Token = null,
                        Success = false,
                        Reason = "Authentication Key / Monitor ID cannot be verified yet."
                    };
                }
                if (VerifyAuthenticationKeys(monitorAuthenticationClaim) == false)
                {
                    return new TokenGettingResult()
                    {
                        Token = null,
                        Success = false,
                        Reason = "Key pair signed claim didn't pass validation."
                    };
                }
                if (VerifyTargetedMonitorId(monitorAuthenticationClaim) == false)
                {
                    return new TokenGettingResult()
                    {
                        Token = null,
                        Success = false,
                        Reason = "Target monitor Id by claim, is different from actual target monitor id."
                    };
                }
                // Generated is bumped only after the token exists.
                string token = m_tokenGeneratorServerSide.GenerateToken(monitorAuthenticationClaim);
                Interlocked.Increment(ref m_tokenGeneratorServerSide.Stats.Generated);
                return new TokenGettingResult()
                {
                    Token = token,
                    Success = true,
                    Reason = string.Empty
                };
            }
            catch (FaultException<MonitorAuthenticationFault> fe)
            {
                // This catch must stay ahead of the general one, because FaultException<T> is also
                // an Exception and would otherwise be taken by it. Only thrown exceptions add to
                // RejectedAuth; the checks that return early above leave it unchanged.
                int rejected = Interlocked.Increment(ref m_tokenGeneratorServerSide.Stats.RejectedAuth);
                return new TokenGettingResult()
                {
                    Token = null,
                    Success = false,
                    Reason = $"method={fe.Detail.Method}, message={fe.Detail.Message}"
                };
            }
            catch (Exception e)
            {
                int rejected = Interlocked.Increment(ref m_tokenGeneratorServerSide.Stats.RejectedAuth);
                return new TokenGettingResult()
                {
                    Token = null,
                    Success = false,
                    Reason = e.Message
                };
            }
        }

        /// <summary>
        /// Rejects a claim if its time is not in the allowed range [{current UTC time} - 5 minutes; {current UTC time} + 5 minutes]
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        private bool IsClaimTimeStampValid(DateTime timestamp)
        {
            // Example: with UtcNow at 12:00, a claim created at 11:56 gives +4 minutes and passes,
            // while one created at 12:06 gives -6 and fails. Math.Abs makes the window symmetric,
            // so clients slightly ahead of the server are accepted, and a delta of exactly 5 still
            // passes because only values above 5 are rejected.
            TimeSpan delta = DateTime.UtcNow.Subtract(timestamp);
            if (Math.Abs(delta.TotalMinutes) > 5)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts a claim if its signature passes validation by the key pair provider.
        /// </summary>
        /// <param name="claim"></param>
        /// <returns></returns>
        private bool VerifyAuthenticationKeys(MonitorAuthenticationClaim claim)
        {
            return claim.Validate(m_authProvider);
        }

        /// <summary>
        /// Accepts a claim if it's claiming the correct target monitor ID.
        /// </summary>
        /// <param name="claim"></param>
        /// <returns></returns>
        private bool VerifyTargetedMonitorId(MonitorAuthenticationClaim claim)
        {
            // The generator's local id is the expected target; the comparison ignores case and
            // culture, so "Node1" and "NODE1" match.
            string targetMonitorNameInToken = m_tokenGeneratorServerSide.LocalMonitorId;
            string targetMonitorNameSentByAgent = claim.MonitorId;
            return string.Equals(targetMonitorNameInToken, targetMonitorNameSentByAgent, StringComparison.InvariantCultureIgnoreCase);
        }

        private bool IsKeyPairInfoReady()
        {
            if (m_authProvider.KeyPairInitialized)
            {
                return !string.IsNullOrEmpty(m_tokenGeneratorServerSide?.LocalMonitorId);
            }

            return false;
        }
    }
}
