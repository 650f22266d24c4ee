/*
 * Marks each of its six properties as a data member, so all are serialized under data contract
 * rules, which would skip any property left unmarked.
 */
using System;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class SendSolveInstanceRequest
    {
        [DataMember]
        public string Upn { get; set; }
        [DataMember]
        public string OrgName { get; set; }
        [DataMember]
        public string EnvId { get; set; }
        [DataMember]
        public string OrgId { get; set; }
        [DataMember]
        public EmailType EmailType { get; set; }
        [DataMember]
        public String Email { get; set; }
    }
}
