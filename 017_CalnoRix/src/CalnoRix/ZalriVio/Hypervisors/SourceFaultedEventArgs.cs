using System;

namespace CalnoRix.ZalriVio.Hypervisors
{
    /// <summary>
    /// An agent's report that one of its extension sources failed: which source, the error code
    /// and the error's message and details.
    /// </summary>
    [Serializable]
    public class SourceFaultedEventArgs : EventArgs
    {
        public string SourceId { get; set; }

        public int ErrorCode { get; set; }

        public string Message { get; set; }

        public string Details { get; set; }
    }
}
