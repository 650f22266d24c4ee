using System.Runtime.Serialization;
using UserManagement.DataContracts;

namespace LibUserManagement.DataContracts.Login
{
    /// <summary>
    /// The account found; AccountInfo is null when the name has none.
    /// </summary>
    [DataContract]
    public class GetNtAccountResponse : BaseResponse
    {
        [DataMember]
        public NtAccountInfo AccountInfo { get; set; }
    }
}
