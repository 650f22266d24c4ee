using System;
using CalnoRix.ZalriVio.Uploader.DataContracts;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine
{
    /// <summary>
    /// Raised by the uploader with the service's answer to a package's upload ticket; the
    /// listener may set OtherDescriptor to the package to upload instead.
    /// </summary>
    public class AfterCreateTicketResponseEventAgs : EventArgs
    {
        public ZalriVioPackageDescriptor Descriptor { get; set; }

        public ZalriVioPackageDescriptor OtherDescriptor { get; set; }

        public CreatePackageUploadTicketResponse Response { get; set; }
    }
}
