/*
 * Links a user to an environment by pairing the local user and environment Guids with the SF user,
 * environment and environment-user ids. EnvMemberInfo inherits these members and adds tracking
 * fields.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SFManager.Shared.DataContracts
{
    [DataContract]
    public class CreateEnvMemberConnectionRequest
    {
        /// <summary>
        /// A Guid that is not supplied stays Guid.Empty.
        /// </summary>
        [DataMember, XmlAttribute("UserGuid")]
        public Guid UserGuid { get; set; }
        [DataMember, XmlAttribute("EnvGuid")]
        public Guid EnvGuid { get; set; }
        [DataMember, XmlAttribute("SFUserId")]
        public string SFUserId { get; set; }
        [DataMember, XmlAttribute("SFEnvId")]
        public string SFEnvId { get; set; }
        [DataMember, XmlAttribute("SFEnvUserId")]
        public string SFEnvUserId { get; set; }
    }
}
