using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
	/// <summary>
	///		Response for a request to check if a user name is the right 
	///		candidate to be offered for a new signup.
	/// </summary>

    [DataContract]
	public class IsAccountNameAvailableResponse: BaseResponse
    {
		/// <summary>
		///		If the account name/login name is already occupied by another user
		/// </summary>

        [DataMember]
		public bool bIsAccountNameAvailable { get; set; }
    }
}
