using System;
using CalnoRix.ZalriVio.Uploader.DataContracts;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine
{
    /// <summary>
    /// Raised by the uploader with the service's answer to resuming a package's upload.
    /// </summary>
    public class AfterResumeResponseEventArgs : EventArgs
    {
        public ZalriVioPackageDescriptor Descriptor { get; set; }

        public ResumeUploaderResponse Response { get; set; }
    }
}
