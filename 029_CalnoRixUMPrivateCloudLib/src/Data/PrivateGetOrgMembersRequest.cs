/*
 * Request contract naming an organization by Guid, plus an app version string. An unset OrgGuid is
 * sent as Guid.Empty and an unset version as null.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateGetOrgMembersRequest
    {
        private Guid _OrgGuid;
        private string _AppVersion;

        [DataMember]
        public Guid OrgGuid
        {
            get { return _OrgGuid; }
            set { _OrgGuid = value; }
        }

        [DataMember]
        public string AppVersion
        {
            get { return _AppVersion; }
            set { _AppVersion = value; }
        }
    }
}
