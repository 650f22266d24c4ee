/*
 * Pairs a user, named by UPN and email, with a read-only collection of role data and an optional
 * permission ID. A null RequestId is omitted from the JSON.
 */
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;

namespace FolderTreeSync
{
	internal class UserRoleAssignment
	{
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string RequestId { get; set; }

		public string Upn { get; set; }

		public string Email { get; set; }

		public System.Collections.Generic.IReadOnlyCollection<CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts.UserRoleData> Roles { get; set; }

		public System.Guid? PermissionId { get; set; }
	}
}
