/*
 * Defines the request and response messages for an upload-ticket flow: creating a ticket for a
 * package of files, resuming it, reporting a failed fragment and closing it. Requests derive from
 * UploaderBaseRequest and responses from UploaderBaseResponse. File lists travel as
 * Collection-based types, and an error can travel as ZalriVioUploaderException with a code, a
 * description and extra information.
 */
using CalnoRix.ZalriVio.MasterService.DataContracts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
    [DataContract]
    public class CreatePackageUploadTicketRequest : UploaderBaseRequest
    {
        [DataMember]
        public Int64 TotalBytes { get; set; }
        [DataMember]
        public Guid ChainId { get; set; }
        [DataMember]
        public int DataFormat { get; set; }
        [DataMember]
        public bool HasSnapshot { get; set; }
        [DataMember]
        public Guid PreviousTicketId { get; set; }

        [DataMember]
        public Guid TicketId { get; set; }
        [DataMember]
        public int OrderId { get; set; }
        [DataMember]
        public DateTime CreatePackageTime { get; set; }
        [DataMember]
        public DateTime ClosePackageTime { get; set; }
        [DataMember]
        public bool IsNeedToGenerateToken { get; set; }
        [DataMember]
        public InputFileForUploadCollection FilesForUpload { get; set; }
        [DataMember]
        public InputFilesToMoveCollection FilesToMove { get; set; }
        /// <summary>
        /// Only FilesForUpload starts as an empty collection, and FilesToMove stays null until it
        /// is assigned.
        /// </summary>
        public CreatePackageUploadTicketRequest()
        {
            FilesForUpload = new InputFileForUploadCollection();
        }
    }

    /// <summary>
    /// CollectionDataContract makes the serializer write this type as a plain list of
    /// InputFileForUpload items.
    /// </summary>
    [CollectionDataContract]
    public class InputFileForUploadCollection : Collection<InputFileForUpload>
    {
        public InputFileForUploadCollection() : base()
        {

        }

        /// <summary>
        /// ToList copies the source into a new list, so later changes to the source do not reach
        /// this collection, and a null argument throws ArgumentNullException.
        /// </summary>
        public InputFileForUploadCollection(IEnumerable<InputFileForUpload> items): base(items.ToList())
        {

        }
    }

    /// <summary>
    /// Uses the same list-copying constructors as InputFileForUploadCollection but has no
    /// CollectionDataContract attribute.
    /// </summary>
    public class InputFilesToMoveCollection : Collection<InputFileToMove>
    {
        public InputFilesToMoveCollection() : base()
        {

        }
        public InputFilesToMoveCollection(IEnumerable<InputFileToMove> items) : base(items.ToList())
        {

        }
    }

    [DataContract]
    public class CreatePackageUploadTicketResponse : UploaderBaseResponse
    {
        [DataMember]
        public Guid TicketId { get; set; }
        [DataMember]
        public Int64 MaxFragmentSize { get; set; }
        [DataMember]
        public UploaderCredentials UploadCreds { get; set; }
        [DataMember]
        public string TargetS3Path { get; set; }
        [DataMember]
        public Region Region { get; set; }
    }

    /// <summary>
    /// The DataContract attribute lets ErrorCode, AdditionalInfo and ErrorDescription be written as
    /// data members along with the exception.
    /// </summary>
    [DataContract]
    public class ZalriVioUploaderException : Exception
    {
        public ZalriVioUploaderException() : base()
        {
        }

        /// <summary>
        /// The wrapped exception becomes InnerException, and the message is an empty string.
        /// </summary>
        public ZalriVioUploaderException(Exception exp) : base("", exp)
        {

        }
        [DataMember]
        public int ErrorCode { get; set; }
        [DataMember]
        public string AdditionalInfo { get; set; }

        [DataMember]
        public string ErrorDescription { get; set; }
    }

    [DataContract]
    public class InputFileForUpload
    {
        [DataMember]
        public Guid TicketId { get; set; }
        [DataMember]
        public string InputFileName { get; set; }
        [DataMember]
        public Int64 TotalBytes { get; set; }
        [DataMember]
        public string Hash { get; set; }
        [DataMember]
        public int Status { get; set; }
        [DataMember]
        public bool Uploaded { get; set; }
        [DataMember]
        public string Alias { get; set; }
        [DataMember]
        public string S3Path { get; set; }

        /// <summary>
        /// ShouldNotETL and TableName have no DataMember attribute, so the data contract serializer
        /// leaves them out and they stay on the side that sets them.
        /// </summary>
        public bool ShouldNotETL { get; set; }

        public string TableName { get; set; }

        /// <summary>
        /// Produces one line that ends in CRLF, for example "FileName: a.csv, Total Bytes: 10 ,
        /// Uploaded: True, Ticket Id: " followed by the ticket Guid.
        /// </summary>
        public override string ToString()
        {
            StringBuilder ret = new StringBuilder();
            var f_sb = ret.AppendFormat("FileName: {0}, Total Bytes: {1} , Uploaded: {2}, Ticket Id: {3}\r\n", InputFileName, TotalBytes, Uploaded, TicketId);
            return ret.ToString();
        }
    }

    [DataContract]
    public class ResumeUploaderRequest: UploaderBaseRequest
    {
        [DataMember]
        public Guid TicketId { get; set; }
        [DataMember]
        public bool IsNeedToGenerateToken { get; set; }
    }

    /// <summary>
    /// Returns the same credentials, S3 path and region as a create response, adding a byte count,
    /// a last upload time and the file list.
    /// </summary>
    [DataContract]
    public class ResumeUploaderResponse : UploaderBaseResponse
    {
        [DataMember]
        public Int64 RecievedBytes { get; set; }
        [DataMember]
        public DateTime LastUploadTime { get; set; }
        [DataMember]
        public UploaderCredentials UploadCreds { get; set; }
        [DataMember]
        public InputFileForUploadCollection FilesForUpload { get; set; }
        [DataMember]
        public string TargetS3Path { get; set; }
        [DataMember]
        public Region Region { get; set; }

    }

    [DataContract]
    public class FailedUploadPackageFragmentRequest : UploaderBaseRequest
    {
        [DataMember]
        public Guid TicketId { get; set; }
        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// TicketCreationTime has no DataMember attribute, so it is not serialized with the
        /// request.
        /// </summary>
        public DateTime TicketCreationTime { get; set; }
    }


    /// <summary>
    /// Adds no members, so it carries only the fields of UploaderBaseResponse.
    /// </summary>
    [DataContract]
    public class FailedUploadPackageFragmentResponse : UploaderBaseResponse
    {
    }

    [DataContract]
    public class CloseTicketRequest: UploaderBaseRequest
    {
        [DataMember]
        public Guid TicketId { get; set; }
        /// <summary>
        /// The close reason travels as the CloseTicketReason type together with the ticket's Guid.
        /// </summary>
        [DataMember]
        public CloseTicketReason CloseReason { get; set; }
    }

    [DataContract]
    public class CloseTicketResponse : UploaderBaseResponse
    {

    }
}
