using System;
using CalnoRix.ZalriVio.Uploader;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine
{
    /// <summary>
    /// Raised by the uploader when its service fails: the listener resolves a replacement service
    /// for the failure and says whether to try again.
    /// </summary>
    public class SwitchToOfflineEventArgs : EventArgs
    {
        public Exception Exp { get; set; }

        public DateTime InvocationTime { get; set; }

        public IUploaderService ReplacedService { get; set; }

        public bool TryAgain { get; set; }
    }
}
