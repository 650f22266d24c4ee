/*
 * Extends InputFileForUpload with a node ticket id and order, a target S3 path, and node and
 * organization file names.
 */
using System;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
    public class InputFileToMove:InputFileForUpload
    {
        public Guid NodeTicketId { get; set; }
        public int NodeTicketOrderId { get; set; }
        public string  TargetS3Path { get; set; }

        public string  NodeInputFileName { get; set; }
        public string OrgInputFileName { get; set; }
    }
}
