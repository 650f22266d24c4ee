using System;
using System.Collections.Generic;

namespace CalnoRix.Security.Sessions
{
    /// <summary>
    /// The client's side of the web service sessions: the id of the current session, which the
    /// session providers set at log-on and the SOAP extensions write into every message header,
    /// and the security tokens the session's log-on hands in, by id.
    /// </summary>
    public class ClientSessionFactory
    {
        private static readonly object tokensLock = new object();
        private static readonly Dictionary<Guid, ClientSecurityToken> tokens = new Dictionary<Guid, ClientSecurityToken>();
        private static ClientSecurityToken currentToken;

        /// <summary>
        /// Guid.Empty until a session provider sets it.
        /// </summary>
        public static Guid SessionId { get; set; }

        /// <summary>
        /// Makes the token the current one; responses that name its id find it until the server
        /// refuses it.
        /// </summary>
        public static void SetSecurityToken(ClientSecurityToken token)
        {
            lock (tokensLock)
            {
                tokens[token.TokenDescriptor.TokenId] = token;
                currentToken = token;
            }
        }

        /// <summary>
        /// The token outgoing calls are made under; null until one is set, or once the server
        /// refused it.
        /// </summary>
        public static ClientSecurityToken GetSecurityToken()
        {
            lock (tokensLock)
            {
                return currentToken;
            }
        }

        /// <summary>
        /// The token of the id a server response names; null for an id the client does not hold.
        /// </summary>
        public static ClientSecurityToken GetSecurityToken(Guid tokenId)
        {
            lock (tokensLock)
            {
                ClientSecurityToken token;
                tokens.TryGetValue(tokenId, out token);
                return token;
            }
        }

        /// <summary>
        /// The server refused the token (errorCode is its reason): it is dropped, so no later call
        /// goes out or is read under it.
        /// </summary>
        public static void OnTokenErrorFromServer(Guid tokenId, int errorCode)
        {
            lock (tokensLock)
            {
                tokens.Remove(tokenId);
                if (currentToken != null && currentToken.TokenDescriptor.TokenId == tokenId)
                {
                    currentToken = null;
                }
            }
        }
    }
}
