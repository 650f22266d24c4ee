/*
 * Data contract sending a list of TorraBex message strings together with the user and organization
 * Guids, environment hash info and passphrase that accompany them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class TorraBexMessagesRequest
    {
        [DataMember]
        public List<string> TorraBexMessages { get; set; }
        [DataMember]
        public Guid gUserId { get; set; }
        [DataMember]
        public Guid gOrgId { get; set; }
        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }
        [DataMember]
        public string Passphrase { get; set; }
    }
}
