using System;

namespace CalnoRix.WTS
{
    /// <summary>
    /// The times of a session's window station, as the terminal server reports them.
    /// </summary>
    public class WinstaInfo
    {
        public int SessionId { get; set; }

        public DateTime ConnectTime { get; set; }

        public DateTime DisconnectTime { get; set; }

        public DateTime LastInputTime { get; set; }

        public DateTime LoginTime { get; set; }

        public DateTime CurrentTime { get; set; }
    }
}
