/*
 * Data contract pairing a MonitorId with a minimum creation time and a ticket count, all three
 * serialized.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
    [DataContract]
    public class NodeTicketsByCreationTime
    {
        [DataMember]
        public Guid MonitorId { get; set; }
        [DataMember]
        public DateTime MinCreationTime { get; set; }
        [DataMember]
        public int TicketsCount { get; set; }                
    }
}
