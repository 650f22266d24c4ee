using System;

namespace CalnoRix.ZalriVio.Communication
{
    public static class OutboundConnectionConstants
    {
        /// <summary>
        /// The port of the monitor's gRPC server for outbound agents; agents dial it on the
        /// monitor's address.
        /// </summary>
        public const int ServerPortNumber = 40705;

        /// <summary>
        /// How long the list of disconnected outbound agents is reused before it is read again.
        /// </summary>
        public static readonly TimeSpan DisconnectedOutboundAgentsCacheTime = TimeSpan.FromMinutes(1);

        /// <summary>
        /// How long a disconnected outbound agent may take to reconnect before its connection is
        /// cleaned up.
        /// </summary>
        public static readonly TimeSpan AllowedReconnectTimespan = TimeSpan.FromMinutes(2);
    }
}
