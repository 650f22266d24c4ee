/*
 * Pairs a SecurityTokenEx with a flag saying whether it came from a cache. Both are plain settable
 * properties with no checks.
 */
using System;
using CalnoRix.Security.Sessions;

namespace CalnoRix.Security.Sessions.Services
{
    public class TokenInfo
    {
        private SecurityTokenEx token;

        private Boolean isFromCache;

		public TokenInfo()
		{
		}

        public SecurityTokenEx Token { get => token; set => token = value; }

        public Boolean IsFromCache { get => isFromCache; set => isFromCache = value; }
    }
}
