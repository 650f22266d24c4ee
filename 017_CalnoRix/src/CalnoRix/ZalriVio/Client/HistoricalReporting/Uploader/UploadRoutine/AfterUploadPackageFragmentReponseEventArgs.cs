using System;
using CalnoRix.ZalriVio.Uploader.DataContracts;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine
{
    /// <summary>
    /// Raised by the uploader with the service's answer to one uploaded fragment of a package's
    /// file, and the fragment's length.
    /// </summary>
    public class AfterUploadPackageFragmentReponseEventArgs : EventArgs
    {
        public long Length { get; set; }

        public ZalriVioPackageDescriptor Descriptor { get; set; }

        public InputFileForUpload File { get; set; }

        public UploadPackageFragmentResponse Response { get; set; }
    }
}
