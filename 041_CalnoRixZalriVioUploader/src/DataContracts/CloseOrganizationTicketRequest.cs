using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Uploader.DataContracts
{
	/// <summary/>
    [DataContract]
    public class CloseOrganizationTicketRequest : CloseTicketRequest
    {

        /// <summary/>
        public CloseOrganizationTicketRequest()
        {
        }
    }
}
