/*
 * Response contract that adds a serialized list of ClosedTicketInfo entries to the base response
 * fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
    [DataContract]
    public class GetClosedTicketsResponse : UploaderBaseResponse
    {
        [DataMember]
        public List<ClosedTicketInfo> ClosedTickets { get; set; }
    }
}
