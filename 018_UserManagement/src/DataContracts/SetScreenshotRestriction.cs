using System;
using System.Linq;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// Sets a screenshot restriction either for the caller's authorized environment, via
    /// oEnvironmentHashInfo, or for another environment by EnvironmentId with RequestingUserId.
    /// </summary>
    [DataContract]
    public class EnvironmentScreenshotRestrictionRequest
    {
        private EnvironmentHashInfo _oEnvironmentHashInfo;
        private Guid _oEnvironmentId;

        /// <summary>
        /// Pass together with EnvironmentId. It means that user from unauthorized environment want to set screenshot restriction for environment.
        /// This property containt CU user UserId.
        /// If this property = null or string.Empty then method set restriction for authorized environment. 
        /// Pass property oEnvironmentHashInfo
        /// </summary>
        private string _sRequestingUserId;
        private ScreenshotRestriction _eScreenshotRestriction;

        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo
        {
            get { return _oEnvironmentHashInfo; }
            set { _oEnvironmentHashInfo = value; }
        }
        [DataMember]
        public Guid EnvironmentId
        {
            get { return _oEnvironmentId; }
            set { _oEnvironmentId = value; }
        }
        /// <summary>
        /// Null or empty selects the authorized-environment path; otherwise EnvironmentId must also
        /// be set.
        /// </summary>
        [DataMember]
        public string RequestingUserId
        {
            get { return _sRequestingUserId; }
            set { _sRequestingUserId = value; }
        }
        [DataMember]
        public ScreenshotRestriction eScreenshotRestriction
        {
            get { return _eScreenshotRestriction; }
            set { _eScreenshotRestriction = value; }
        }
    }

    /// <summary>
    /// Carries only the BaseResponse error and message fields.
    /// </summary>
    [DataContract]
    public class EnvironmentScreenshotRestrictionResponse : BaseResponse
    {
        /// <summary>
        /// Empty response.
        /// </summary>
    }
}
