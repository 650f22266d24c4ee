/*
 * Adds nothing to BaseResponse, so only its error and message fields are serialized.
 */
using System.ServiceModel;
using System.Runtime.Serialization;
using UserManagement.DataContracts;


namespace UserManagement
{
    [DataContract]
    public class UpdateTrustResponse : BaseResponse
    {
        public UpdateTrustResponse()
        {
            
        }
    }
}
