using System.Runtime.Serialization;
using UserManagement.DataContracts;

namespace LibUserManagement.DataContracts
{
    /// <summary>
    /// The organization created, with its machine access key; Error says why it was not.
    /// </summary>
    [DataContract]
    public class CreateOrgFromResponse : BaseResponse
    {
        [DataMember]
        public bool Success { get; set; }
        [DataMember]
        public string Error { get; set; }
        [DataMember]
        public string OrgId { get; set; }
        [DataMember]
        public byte[] Mak { get; set; }
    }
}
