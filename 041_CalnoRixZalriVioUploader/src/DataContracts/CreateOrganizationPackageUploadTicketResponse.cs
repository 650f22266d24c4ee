/*
 * Response contract for an organization package upload ticket, adding to
 * CreatePackageUploadTicketResponse a file collection serialized under the property name
 * FilesToUpload.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
	/// <summary/>
    [DataContract]
    public class CreateOrganizationPackageUploadTicketResponse : CreatePackageUploadTicketResponse
    {
		
		/// <summary>
		/// Backs FilesToUpload and stays null unless it is set or filled by deserialization.
		/// </summary>
		private InputFileForUploadCollection m_UploadFiles;

        /// <summary/>
        public CreateOrganizationPackageUploadTicketResponse()
        {
        }

        /// <summary/>
        [DataMember]
        public InputFileForUploadCollection FilesToUpload
        {
            get
            {
                return this.m_UploadFiles;
            }
            set
            {
                this.m_UploadFiles = value;
            }
        }
    }
}
