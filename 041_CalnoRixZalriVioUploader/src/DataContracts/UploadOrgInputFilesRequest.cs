/*
 * Request contract describing one upload of organization input files: organization, chain and
 * ticket ids, the ticket's creation and close times, a snapshot flag, an int order id, the files
 * as an InputFilesToMoveCollection, and a target S3 path, all serialized as DataMembers.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;


namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
        [DataContract]
        public class UploadOrgInputFilesRequest: UploaderBaseRequest
        {
            [DataMember]
             public Guid OrganizationId { get; set; }
            [DataMember]
            public Guid ChainId { get; set; }

            [DataMember]
            public Guid TicketId { get; set; }
            [DataMember]
            public DateTime CreationTime { get; set; }
            [DataMember]
            public DateTime CloseTime { get; set; }
            [DataMember]
            public bool HasSnapshot { get; set; }
            [DataMember]
            public int OrderId { get; set; }
            [DataMember]
            public InputFilesToMoveCollection InputFiles { get; set; }
            [DataMember]
            public string TargetS3Path { get; set; }
        }
}
