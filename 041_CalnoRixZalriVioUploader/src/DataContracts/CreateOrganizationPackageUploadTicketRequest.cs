/*
 * Request contract for creating an organization package upload ticket, extending
 * CreatePackageUploadTicketRequest with three serialized values: an organization Guid, an int
 * TimeFrame and an UploaderInfo. Only the properties carry [DataMember], so the serializer reads
 * and writes through them, and the m_ fields are plain storage.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
	/// <summary/>
    [DataContract]
    public class CreateOrganizationPackageUploadTicketRequest : CreatePackageUploadTicketRequest
    {
		/// <summary>
		/// Backing fields for the three properties; until set they hold Guid.Empty, 0 and null.
		/// </summary>
		private Guid m_OrganizationId;
		private int m_TimeFrame;
		private UploaderInfo m_OrgUploaderInfo;

        /// <summary/>
        public CreateOrganizationPackageUploadTicketRequest()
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

        /// <summary/>
        [DataMember]
        public int TimeFrame
        {
            get
            {
                return this.m_TimeFrame;
            }
            set
            {
                this.m_TimeFrame = value;
            }
        }

        /// <summary/>
        [DataMember]
        public UploaderInfo OrgUploaderInfo
        {
            get
            {
                return this.m_OrgUploaderInfo;
            }
            set
            {
                this.m_OrgUploaderInfo = value;
            }
        }
    }
}
