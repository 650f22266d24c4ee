using System;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// The outcome of opening a client connection to a remote machine, as OpenClientCallback
    /// hands it over: whether it succeeded, whether the agent was found running, and the failure.
    /// </summary>
    public class OpenClientResponse
    {
        public bool Success { get; set; }

        public bool IsAgentUp { get; set; }

        /// <summary>Null when the connection opened.</summary>
        public Exception Exception { get; set; }
    }
}
