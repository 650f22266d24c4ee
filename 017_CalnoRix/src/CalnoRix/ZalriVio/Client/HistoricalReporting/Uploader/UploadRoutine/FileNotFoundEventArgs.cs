using System;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine
{
    /// <summary>
    /// Raised by the uploader when a package's file is missing on disk.
    /// </summary>
    public class FileNotFoundEventArgs : EventArgs
    {
        public ZalriVioPackageDescriptor Descriptor { get; set; }
    }
}
