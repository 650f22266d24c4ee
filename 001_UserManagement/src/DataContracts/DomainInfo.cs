/*
 * Serializable data contract carrying only a domain's GUID identifier.
 */
using System;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class DomainInfo
    {
        public DomainInfo() { }

        [DataMember]
        public Guid DomainId { get; set; }
    }
}
