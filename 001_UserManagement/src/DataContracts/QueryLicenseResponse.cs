/*
 * Reply carrying a LicenseInfo from the shared license data contracts, together with the inherited
 * error and message fields.
 */
using System.ServiceModel;
using System.Runtime.Serialization;
using License.WS.Shared.DataContracts;



namespace UserManagement.DataContracts
{
    [DataContract]
    public class QueryLicenseResponse : BaseResponse
    {
        public QueryLicenseResponse()
        {

        }
        [DataMember]
        public LicenseInfo LicenseInfo { get; set; }


    }
}
