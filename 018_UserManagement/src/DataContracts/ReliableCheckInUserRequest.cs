using System;
using System.Runtime.Serialization;
using cuAttributes;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// /// Request data for doing a reliable check-in for a user to its dedicated CU
    /// </summary>
    [DataContract]
    public class ReliableCheckInUserRequest : BaseRequest
    {
        /// <summary>
        /// Identifies the environment the check-in is relayed for.
        /// </summary>
        private EnvironmentHashInfo _oEnvironmentHashInfo;

        #region Properties
        /// <summary>
        /// The environment for which the message should be relayed
        /// </summary>
        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo
        {
            get { return _oEnvironmentHashInfo; }
            set { _oEnvironmentHashInfo = value; }
        }

        /// <summary>
        /// The client  running version
        /// </summary>
        [DataMember]
        [MaxStringLength(20)]
        public string AppVersion { get; set; }

        /// <summary>
        /// Passed To CU (if exists) in order to check if it needs to be updated
        /// </summary>
        [DataMember]
        public string MonitorId { get; set; }

        /// <summary>
        /// Passed To CU (if exists) in order to check if it needs to be updated
        /// </summary>
        [DataMember]
        public string sTableVersion { get; set; }


        /// <summary>
        /// Passed To CU (if exists) in order to check if it needs to be updated
        /// </summary>
        [DataMember]
        public string sFileVersionComments { get; set; }

        /// <summary>
        /// Passed To CU (if exists) in order to check if it needs to be updated
        /// </summary>
        [DataMember]
        public string sSessionsKey { get; set; }

        /// <summary>
        /// Additional info about failed configuration calls
        /// </summary>
        [DataMember]
        public ConfigurationErrorInfo ConfigInfo { get; set; }

        /// <summary>
        /// User is working on a specific organization or all organizations
        /// </summary>
        [DataMember]
        public bool isAllOrganization { get; set; }

        /// <summary>
        /// Flag for check in as MSP
        /// </summary>
        [DataMember]
        public bool IsMspMode { get; set; }

        #endregion
    }

    /// <summary>
    /// Information about failed configuration calls if needed
    /// </summary>
    [DataContract]
    public class ConfigurationErrorInfo
    {
        /// <summary>
        /// Failed configuration service method
        /// </summary>
        [DataMember]
        public string FailedMethod { get; set; }

        /// <summary>
        /// Configuration envelop size
        /// </summary>
        [DataMember]
        public int EnvelopSize { get; set; }

        /// <summary>
        /// Configuration invocation time
        /// </summary>
        [DataMember]
        public DateTime InvocationTime { get; set; }

        /// <summary>
        /// Configuration failure time
        /// </summary>
        [DataMember]
        public DateTime FailureTime { get; set; }

        /// <summary>
        /// Configuration proxy type
        /// </summary>
        [DataMember]
        public int ProxyType { get; set; }

        /// <summary>
        /// Configuration service 
        /// </summary>
        [DataMember]
        public string ConfigurationService { get; set; }
    }
}
