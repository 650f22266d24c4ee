/*
 * Response contract returning a ticket's id, an int status code, and its creation and close times
 * alongside the base response fields.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
        [DataContract]
        public class GetOrganizationUploadStateResponse : UploaderBaseResponse
        {
            [DataMember]
            public Guid TicketId { get; set; }
        [DataMember]
        public int OrgTicketStatus { get; set; }
        [DataMember]
        public DateTime CreationTime { get; set; }
        [DataMember]
        public DateTime CloseTime { get; set; }

        /// <summary>
        /// ChainId, OrderId and FirstCorruptedIndex have no DataMember, so DataContractSerializer
        /// leaves them out of the message.
        /// </summary>
        public Guid ChainId { get; set; }
            public int OrderId { get; set; }
            public int FirstCorruptedIndex { get; set; }
        }
}
