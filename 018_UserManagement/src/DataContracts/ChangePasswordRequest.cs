using System.Runtime.Serialization;

using cuAttributes;

namespace UserManagement.DataContracts
{
	/// <summary>
	///		The request to change the password of a user account.
	/// </summary>

    [DataContract]
	public class ChangePasswordRequest: BaseRequest
    {
		/// <summary>
		///		The old password of the user account.
		/// </summary>

        [DataMember]
		public string OldPassword { get; set; }

		/// <summary>
		///		The new password to use.
		/// </summary>

        [DataMember]
		public string NewPassword { get; set; }

		/// <summary>
		///		Information related to the environment of the request.
		/// </summary>

        [DataMember]
		public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }
    }
}
