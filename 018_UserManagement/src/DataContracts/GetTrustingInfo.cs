/*
 * Defines the contracts for asking how two environments trust each other. The request carries the
 * caller's current environment hash info and a selected external environment to compare against
 * it. The response returns the resulting EnvironmentTrustType.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class GetTrustingInfoRequest : BaseRequest
    {
        EnvironmentHashInfo _oCurrentEnvironmentHashInfo; //LogHistory sends it's own EnvironmentHashInfo
        EnvironmentHashInfo _oSelectedEnvironmentHashInfo; //External environment to compare environments

        [DataMember]
        public EnvironmentHashInfo oCurrentEnvironmentHashInfo
        {
            get { return _oCurrentEnvironmentHashInfo; }
            set { _oCurrentEnvironmentHashInfo = value; }
        }
         [DataMember]
        public EnvironmentHashInfo oSelectedEnvironmentHashInfo
        {
            get { return _oSelectedEnvironmentHashInfo; }
            set { _oSelectedEnvironmentHashInfo = value; }
        }
    }
    
    [DataContract]
    public class GetTrustingInfoResponse : BaseResponse
    {
        private EnvironmentTrustType _eEnvironmentTrustType;

        /// <summary>
        /// Unless the service assigns it, this is serialized as the enum's default (zero) value.
        /// </summary>
        [DataMember]
        public EnvironmentTrustType TrustType
        {
            get { return _eEnvironmentTrustType; }
            set { _eEnvironmentTrustType = value; }
        }
    }
}
