namespace CommonLibrary.CommonClass
{
    /// <summary>
    /// What one collection pass of a delivery site gathers, and how long a single command may take.
    /// </summary>
    public class XDCollectingSettings
    {
        public bool GetMachines { get; set; }

        public bool GetSessions { get; set; }

        /// <summary>
        /// When set, the connection failures of the last hour are not counted per delivery group.
        /// </summary>
        public bool GetSessionsWithoutFailures { get; set; }

        public bool BrokerController { get; set; }

        public int TimeoutinMilliSeconds { get; set; }
    }
}
