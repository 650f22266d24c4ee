/*
 * Plain class without contract attributes describing one node ticket: its ids, creation, close and
 * last upload times, byte counts and an S3 path.
 */
using System;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
    public class NodeTicketInfo
    {
        public Guid MonitorId { get; set; }
        public Guid TicketId { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime CloseTime { get; set; }
        public Guid ClientId { get; set; }
        public Guid OrgId { get; set; }
        /// <summary>
        /// Both byte counters are long, so counts beyond the int range still fit.
        /// </summary>
        public long TotalBytes { get; set; }
        public long RetrievedBytes { get; set; }
        public Guid ChainId { get; set; }
        public DateTime LastUploadTime { get; set; }

        public string S3Path { get; set; }

    }
}
