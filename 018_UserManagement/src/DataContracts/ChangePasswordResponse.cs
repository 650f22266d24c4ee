using System.Runtime.Serialization;

using UserManagement.DataContracts;

namespace UserManagement.DataContracts
{
	/// <summary>
	///		The response to <c>ChangePasswordRequest</c>
	/// </summary>

	[DataContract]
	public partial class ChangePasswordResponse: BaseResponse
	{
		/// <summary>
		///		The user's username.
		/// </summary>
		
		[DataMember]
		public string UserName { get; set; }

	}
}
