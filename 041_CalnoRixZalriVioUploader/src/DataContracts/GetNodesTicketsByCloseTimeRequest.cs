/*
 * Request contract that adds a single serialized OrganizationId to UploaderBaseRequest; the
 * property passes straight through to its field with no checks.
 */
using System;
using System.Runtime.Serialization;
using CalnoRix.ZalriVio.Uploader.DataContracts;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
	/// <summary/>
    [DataContract]
    public class GetNodesTicketsByCloseTimeRequest : UploaderBaseRequest
    {
		/// <summary>
		/// Backs OrganizationId; a request sent without setting it carries Guid.Empty.
		/// </summary>
		private Guid m_OrganizationId;

        /// <summary/>
        public GetNodesTicketsByCloseTimeRequest()
        {
        }

        /// <summary/>
        [DataMember]
        public Guid OrganizationId
        {
            get
            {
                return this.m_OrganizationId;
            }
            set
            {
                this.m_OrganizationId = value;
            }
        }
        
    }
}
