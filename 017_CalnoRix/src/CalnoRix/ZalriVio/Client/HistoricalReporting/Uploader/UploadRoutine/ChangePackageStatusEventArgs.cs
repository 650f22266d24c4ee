using System;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine
{
    /// <summary>
    /// Raised by the uploader when a package's status changes.
    /// </summary>
    public class ChangePackageStatusEventArgs : EventArgs
    {
        public ZalriVioPackageDescriptor Descriptor { get; set; }

        public int State { get; set; }
    }
}
