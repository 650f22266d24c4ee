using System;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// How a channel to an agent is opened: within what time, and whether it is the local channel
    /// (the console's own machine, served in process).
    /// </summary>
    public class OpenChannelOptions
    {
        /// <summary>The options of a channel opened without any: remote, with WCF's default open timeout.</summary>
        public static OpenChannelOptions Default => new OpenChannelOptions();

        public TimeSpan OpenTimeout { get; set; } = TimeSpan.FromMinutes(1);

        public bool IsLocalChannel { get; set; }
    }
}
