/*
 * Reply carrying a single URL string, sUrl, besides the base fields.
 */
using System.ServiceModel;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class ResponseGetUrl : BaseResponse
    {
        [DataMember]
        public string sUrl { get; set; }
    }
}
