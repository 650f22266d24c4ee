/*
 * Batch of link events sent as one message, stored as protobuf field 1.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    [DataContract, ProtoContract]
    public class LinkRequest
    {
        [DataMember, ProtoMember(1)]
        public LinkEvent[] Events { get; set; }

        public LinkRequest()
        {

        }
        /// <summary>
        /// ToArray runs a lazy sequence once, at this point. A null argument throws.
        /// </summary>
        public LinkRequest(IEnumerable<LinkEvent> events)
        {
            Events = events.ToArray();
        }


    }
}
