using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// Request for the T-shirt offer: the account's user name and the name to send it to.
    /// </summary>
    [DataContract]
    public class SendMeTShirtRequest
    {
        [DataMember]
        public string UserName { get; set; }
        [DataMember]
        public string FirstName { get; set; }
    }
}
