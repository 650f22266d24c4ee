/*
 * Response contract that adds to UploaderBaseResponse a list of NodeTicketsByCreationTime entries,
 * serialized through the NodesTickets property.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CalnoRix.ZalriVio.Uploader.DataContracts;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
	/// <summary/>
    [DataContract]
    public class GetNodesTicketsByCloseTimeResponse : UploaderBaseResponse
    {
		/// <summary>
		/// Null until assigned; the getter hands out this same list, so adding to it changes the
		/// response in place.
		/// </summary>
		private	List<NodeTicketsByCreationTime> m_NodesTickets;

        /// <summary/>
        public GetNodesTicketsByCloseTimeResponse()
        {
        }

        /// <summary/>
        [DataMember]
        public List<NodeTicketsByCreationTime> NodesTickets
        {
            get
            {
                return this.m_NodesTickets;
            }
            set
            {
                this.m_NodesTickets = value;
            }
        }
    }
}
