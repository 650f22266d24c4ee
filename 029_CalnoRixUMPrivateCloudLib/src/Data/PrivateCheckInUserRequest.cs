/*
 * Serializable request for a check-in call. It names a user and an organization by Guid and
 * carries environment hash data, app and table version strings, file version comments, a session
 * key and configuration error details. Only the properties marked DataMember are sent, under their
 * property names, so renaming a property changes the contract. The private backing fields are not
 * serialized directly.
 */
using System;
using System.Runtime.Serialization;
using UserManagement.DataContracts;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateCheckInUserRequest
    {
        /// <summary>
        /// Unset Guid fields stay Guid.Empty and unset string and object fields stay null, because
        /// no property validates its value or supplies a default.
        /// </summary>
        private Guid _gUserId;
        private Guid _gOrganizationId;
        private EnvironmentHashInfo _oEnvironmentHashInfo;
        private string _AppVersion;
        private string _sTableVersion;
        private string _sFileVersionComments;
        private string _sSessionsKey;
        private ConfigurationErrorInfo _ConfigInfo;

        [DataMember]
        public Guid gUserId
        {
            get { return _gUserId; }
            set { _gUserId = value; }
        }

        [DataMember]
        public Guid gOrganizationId
        {
            get { return _gOrganizationId; }
            set { _gOrganizationId = value; }
        }

        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo
        {
            get { return _oEnvironmentHashInfo; }
            set { _oEnvironmentHashInfo = value; }
        }

        [DataMember]
        public string AppVersion
        {
            get { return _AppVersion; }
            set { _AppVersion = value; }
        }

        [DataMember]
        public string sTableVersion
        {
            get { return _sTableVersion; }
            set { _sTableVersion = value; }
        }

        [DataMember]
        public string sFileVersionComments
        {
            get { return _sFileVersionComments; }
            set { _sFileVersionComments = value; }
        }

        [DataMember]
        public string sSessionsKey
        {
            get { return _sSessionsKey; }
            set { _sSessionsKey = value; }
        }

        [DataMember]
        public ConfigurationErrorInfo ConfigInfo
        {
            get { return _ConfigInfo; }
            set { _ConfigInfo = value; }
        }
    }
}
