/*
 * Request contract carrying organization and ticket ids, an int ticket status and creation and
 * close times; all five are DataMembers serialized with the base request fields.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;


namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
    [DataContract]
    public class ResumeUploadOrganizationTicketRequest : UploaderBaseRequest
    {
        [DataMember]
        public Guid OrganizationId { get; set; }

        [DataMember]
        public Guid TicketId { get; set; }
        [DataMember]
        public int OrgTicketStatus { get; set; }
        [DataMember]
        public DateTime CreationTime { get; set; }
        [DataMember]
        public DateTime CloseTime { get; set; }
    }
}
