using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
	/// <summary/>
    [DataContract]
    public class CloseOrganizationTicketResponse : UploaderBaseResponse
    {
        /// <summary/>
        public CloseOrganizationTicketResponse()
        {
        }

    }
}
