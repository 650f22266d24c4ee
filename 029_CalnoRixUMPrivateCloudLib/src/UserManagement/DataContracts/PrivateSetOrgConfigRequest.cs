/*
 * Carries an organization id and an OrgConfigInfo together with five boolean members whose names
 * begin with Set. The class sits in the UserManagement.DataContracts namespace while referencing
 * types from the CalnoRix private library.
 */
using System;
using System.Runtime.Serialization;
using CalnoRix.UMPrivateCloud.Lib.Data;
using UserManagement.DataContracts;
using License.WS.Shared.DataContracts;
using UserManagement.EventSearcher;
using UserManagement.DataContracts.Organization;
using UserManagement.DataContracts.ServiceUser;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class PrivateSetOrgConfigRequest
    {
        #region Ctor

        public PrivateSetOrgConfigRequest() { }

        #endregion

        #region Data Members

        [DataMember]
        public Guid OrgId { get; set; }

        [DataMember]
        public OrgConfigInfo OrgConfigInfo { get; set; }

        /// <summary>
        /// The class does not tie these booleans to the OrgConfigInfo contents. Each is an
        /// independent serialized value.
        /// </summary>
        [DataMember]
        public bool SetConfigOwner { get; set; }

        [DataMember]
        public bool SetHasSharedConfig { get; set; }

        [DataMember]
        public bool SetIsSecuredOrg { get; set; }

        [DataMember]
        public bool SetMinAppVersion { get; set; }

        [DataMember]
        public bool SetCloudServicePolicy { get; set; }

        #endregion
    }
}
