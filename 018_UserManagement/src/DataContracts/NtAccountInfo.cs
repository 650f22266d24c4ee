/*
 * Holds a user's NT account, environment id, shadow account, names, DNS domain, SAM name and
 * email, and is sent inside NewAccountResponse without a [DataContract] attribute.
 */
using System;

namespace UserManagement.DataContracts
{
	public class NtAccountInfo
	{
		public string NtAccount { get; set; }

		public Guid EnvId { get; set; }

		[cuAttributes.LDAPQueryText]
		public string CuShadowAccount { get; set; }

		public string FirstName { get; set; }

		public string LastName { get; set; }

		public string UserDnsDomain { get; set; }

		public string SamAccountName { get; set; }

		public string CUEmail { get; set; }

		public NtAccountInfo()
		{
		}

	}
}
