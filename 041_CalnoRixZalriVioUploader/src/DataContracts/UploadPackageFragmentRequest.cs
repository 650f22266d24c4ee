/*
 * WCF data contract for one piece of an upload. It carries a byte payload, a Hash string, the
 * owning TicketId, a TotalBytes count, snapshot and last-file flags, and file and bucket names. It
 * also inherits identity, version and clock fields from UploaderBaseRequest.
 */
using System;
using System.Runtime.Serialization;
using CalnoRix.ZalriVio.MasterService.Contracts.DataContracts;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
    [DataContract()]
    public class UploadPackageFragmentRequest : UploaderBaseRequest
    {
        [DataMember()] public Guid TicketId { get; set; }
        [DataMember()] public string Hash { get; set; }
        [DataMember()] public byte[] Data { get; set; }
        [DataMember()] public bool IsSnapshot { get; set; }
        [DataMember()] public Int64 TotalBytes { get; set; }
        [DataMember()] public bool IsLastFile { get; set; }
        [DataMember()] public string FileName { get; set; }
        [DataMember()] public string BucketName { get; set; }
    }
}
