/*
 * Defines the request and response classes for EULA acceptance, application login and log-off,
 * new-version checks and reliable user check-in. Each class is a logic-free property bag marked
 * DataContract, so only its DataMember properties are serialized. Most responses derive from
 * PrivateBaseResponse, which in turn derives from the shared BaseResponse. PrivateStringResponse
 * skips that layer and derives from BaseResponse directly. The login response combines account,
 * license, event-search, organization and configuration types from several shared namespaces into
 * one reply.
 */
using System;
using System.Runtime.Serialization;using UserManagement.DataContracts;using License.WS.Shared.DataContracts;using UserManagement.EventSearcher;
using UserManagement.DataContracts.Organization;
using UserManagement.DataContracts.ServiceUser;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateAcceptEULARequest
    {
        #region Ctor

        public PrivateAcceptEULARequest() { }   

        #endregion

        #region Data Members

        /// <summary>
        /// None of the DataMember attributes in this file sets a Name, so each wire name is the
        /// property name, and renaming a property changes the contract.
        /// </summary>
        [DataMember]
        public Guid UserId { get; set; }

        [DataMember]
        public string EULAVersion { get; set; }

        #endregion
    }

    /// <summary>
    /// Declares no members of its own, so every value it carries comes from the members it inherits
    /// through PrivateBaseResponse.
    /// </summary>
    [DataContract]
    public class PrivateAcceptEULAResponse : PrivateBaseResponse
    {
        #region Ctor

        public PrivateAcceptEULAResponse() { }

        #endregion
    }

    [DataContract]
    public class PrivateApplicationLoginRequest
    {
        #region Ctor

        public PrivateApplicationLoginRequest() { }

        #endregion

        #region Data Members

        [DataMember]
        public string gOrganizationId { get; set; }

        [DataMember]
        public string AppVersion { get; set; }

        [DataMember]
        public string sTraficSourceID { get; set; }

        [DataMember]
        public bool IsVMWareCustomer { get; set; }

        #endregion
    }


    /// <summary>
    /// This is the widest contract here. It returns account, EULA, version, license, event-search,
    /// organization, owner and user-list data in a single reply, so a change to any of those
    /// referenced types also changes this message.
    /// </summary>
    [DataContract]
    public class PrivateApplicationLoginResponse : PrivateBaseResponse
    {
        #region Ctor

        public PrivateApplicationLoginResponse() { }

        #endregion

        #region Data Members

        [DataMember]
        public UserManagement.DataContracts.UserAccount UserAccount { get; set; }

        [DataMember]
        public bool IsUserDisableEmailNotifications { get; set; }

        [DataMember]
        public bool NeedEULASignature { get; set; }

        [DataMember]
        public string EULAVersion { get; set; }

        [DataMember]
        public UserManagement.DataContracts.NewVersionInfo NewVersion { get; set; }

        [DataMember]
        public LicenseInfo LicenseInfo { get; set; }

        [DataMember]
        public string ServerName { get; set; }

        [DataMember]
        public EventSearchResponse EventSearchInfo { get; set; }

        [DataMember]
        public string EnvironmentGuid { get; set; }

        [DataMember]
        public OrgConfigInfo OrgConfigInfo { get; set; }

        [DataMember]
        public UserMonitorInfo OrganizationOwner { get; set; }

        [DataMember]
        public OrgUsersCollection OrgUsers { get; set; }

        [DataMember]
        public OrganizationInfo OrganizationInfo { get; set; }

        /// <summary>
        /// The login request spells this IsVMWareCustomer and the response IsVMwareCustomer.
        /// Because wire names follow property names, the two appear under different names when
        /// serialized.
        /// </summary>
        [DataMember]
        public bool IsVMwareCustomer { get; set; }

        #endregion
    }

    [DataContract]
    public class PrivateApplicationLogOffRequest
    {
        #region Ctor

        public PrivateApplicationLogOffRequest() { }   

        #endregion

        #region Data Members

        [DataMember]
        public System.Guid UserId { get; set; }

        #endregion
    }


    [DataContract]
    public class PrivateApplicationLogOffResponse : PrivateBaseResponse
    {
        #region Ctor

        public PrivateApplicationLogOffResponse() { }

        #endregion
    }


    /// <summary>
    /// Adds no members to the shared BaseResponse. It gives the private responses a common type of
    /// their own, which they can be handled through.
    /// </summary>
    [DataContract]
    public class PrivateBaseResponse : UserManagement.DataContracts.BaseResponse
    {
        #region Ctor

        public PrivateBaseResponse() { }

        #endregion
    }

    [DataContract]
    public class PrivateStringResponse : UserManagement.DataContracts.BaseResponse
    {
        #region Private Members

        private string _urlPath;

        #endregion

        #region Ctor

        public PrivateStringResponse() { }

        #endregion

        #region Data Members

        /// <summary>
        /// Reads and writes the private _urlPath field. Unlike the other properties here it has no
        /// DataMember attribute, so DataContractSerializer does not include it.
        /// </summary>
        public string UrlPath
        {
            get
            {
                return _urlPath;
            }   
            set
            {
                _urlPath = value;
            }   
        }

        #endregion
    }

    [DataContract]
    public class PrivateCheckForNewVersionRequest
    {
        #region Ctor

        public PrivateCheckForNewVersionRequest() { }

        #endregion

        #region Data Members

        [DataMember]
        public string AppVersion { get; set; }

        [DataMember]
        public string DRID { get; set; }

        #endregion
    }


    [DataContract]
    public class PrivateCheckForNewVersionResponse : PrivateBaseResponse
    {
        #region Ctor

        public PrivateCheckForNewVersionResponse() { }

        #endregion

        #region Data Members

        /// <summary>
        /// The o prefix is part of the wire name because no explicit Name is given.
        /// </summary>
        [DataMember]
        public UserManagement.DataContracts.NewVersionInfo oNewVersionInfo { get; set; }

        [DataMember]
        public string MinApplicationVersion { get; set; }

        #endregion
    }

    [DataContract]
    public class PrivateReliableCheckInUserResponse : PrivateBaseResponse
    {
        #region Ctor

        public PrivateReliableCheckInUserResponse() { }

        #endregion

        #region Data Members

        [DataMember]
        public bool IsSessionExpired { get; set; }

        #endregion
    }

   /// <summary>
   /// Adds IsVMWareCustomer on top of whatever the shared ReliableCheckInUserRequest already
   /// carries, and it can be passed wherever that base type is expected.
   /// </summary>
   [DataContract]
    public class PrivateReliableCheckInUserRequest : UserManagement.DataContracts.ReliableCheckInUserRequest
    {
        #region Ctor

        public PrivateReliableCheckInUserRequest() { }

        #endregion

        #region Data Members

        [DataMember]
        public bool IsVMWareCustomer { get; set; }

        #endregion
    }
}
