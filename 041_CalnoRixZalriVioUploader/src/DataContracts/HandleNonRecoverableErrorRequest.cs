/*
 * Request contract identifying a ticket by TicketId and giving, as a string, the name of the file
 * involved.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
    [DataContract]
    public class HandleNonRecoverableErrorRequest : UploaderBaseRequest
    {

        [DataMember]
        public Guid TicketId { get; set; }
        [DataMember]
        public string FaultedFileName { get; set; }

    }
}
