/*
 * Reply to accepting a license agreement; it adds no members to BaseResponse.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class AcceptLicenseAgreementResponse : BaseResponse
    {
        public AcceptLicenseAgreementResponse() : base() { }
    }
}
