using System.ComponentModel;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Raised when a channel to an agent has registered, before its callbacks start. A handler
    /// may set Cancel, with CancelReason, to refuse the connection.
    /// </summary>
    public class ConnectingToAgentEventArgs : CancelEventArgs
    {
        /// <summary>
        /// The channel to the agent.
        /// </summary>
        public paClientCommAgent Client { get; set; }

        /// <summary>
        /// The agent's machine, as security policies see it.
        /// </summary>
        public ISecurableRecord SecurableObject { get; set; }

        /// <summary>
        /// Why a handler refused the connection; the message of the error the refusal raises.
        /// </summary>
        public string CancelReason { get; set; }
    }
}
