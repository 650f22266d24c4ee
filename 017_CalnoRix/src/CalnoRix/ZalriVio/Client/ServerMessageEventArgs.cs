using System;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// A message the agent's server sent, with the channel it came on.
    /// </summary>
    public class ServerMessageEventArgs : EventArgs
    {
        public paServerMessage Message { get; set; }

        public paClientCommAgent ClientAgent { get; set; }
    }
}
