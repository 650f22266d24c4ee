using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using UserManagement;
using LibUserManagement;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// Response data for doing a reliable check-in for a user to its dedicated CU
    /// </summary>
    [DataContract]
    public class ReliableCheckInUserResponse: BaseResponse
    {
        /// <summary>
        /// Defaults to false, so only an expired session needs the flag set.
        /// </summary>
        bool _bIsSessionExpired = false;
        private CuManagementOperations _oCuManagementOperations;

        #region Properties

        /// <summary>
        /// If TRUE - session sent in the request expired. Client should try restore his session.
        /// </summary>
        [DataMember]
        public bool IsSessionExpired { get { return _bIsSessionExpired; } set { _bIsSessionExpired = value; } }

        /// <summary>
        /// Explicit empty constructor, so BaseResponse still creates the message list.
        /// </summary>
        public ReliableCheckInUserResponse()
        {
        }

        /// <summary>
        /// Operations the client should perform on its CU, as decided during check-in.
        /// </summary>
        [DataMember]
        public CuManagementOperations CuManagementOperations
        {
            get { return _oCuManagementOperations; }
            set { _oCuManagementOperations = value; }
        }

        #endregion

    }

    /// <summary>
    /// Holds info about domain accounts for the current environment
    /// </summary>
    [DataContract]
    public class DomainInfo
    {
        /// <summary>
        /// Info of domain
        /// </summary>
        [DataMember]
        public Guid DomainId { get; set; }
    }


    /// <summary>
    /// Wraps collection of domains in one collection item, containing a single domain
    /// </summary>
    [CollectionDataContract]
    public class DomainInfoCollection : Collection<DomainInfo>
    {

    }
}
