/*
 * Request contract pairing a list of TorraBexMessages strings with a user Guid, an organization
 * Guid and environment hash data. No constructor creates the list, so it stays null until set.
 * Unset Guids are sent as Guid.Empty, and each property name is also its serialized member name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UserManagement.DataContracts;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateGetWelteTiaRequest
    {
        private List<string> _TorraBexMessages;
        private Guid _gUserId;
        private Guid _gOrgId;
        private EnvironmentHashInfo _oEnvironmentHashInfo;

        [DataMember]
        public List<string> TorraBexMessages
        {
            get { return _TorraBexMessages; }
            set { _TorraBexMessages = value; }
        }

        [DataMember]
        public Guid gUserId
        {
            get { return _gUserId; }
            set { _gUserId = value; }
        }

        [DataMember]
        public Guid gOrgId
        {
            get { return _gOrgId; }
            set { _gOrgId = value; }
        }

        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo
        {
            get { return _oEnvironmentHashInfo; }
            set { _oEnvironmentHashInfo = value; }
        }
    }
}
