namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
	/// <summary>
	/// Contains has permission for Solve request
	/// </summary>
	public class UseSolveInfo
	{
		/// <summary>
		/// user principal name
		/// </summary>
		public string Upn { get; set; }

		/// <summary>
		/// user email
		/// </summary>
		public string Email { get; set; }

		/// <summary>
		/// true if permission to request Solve
		/// </summary>
		public bool HasUseSolvePermission { get; set; }

		/// <summary>
		/// error message if failed to resolve permission
		/// </summary>
		public string Error { get; set; }

		/// <summary>
		/// error code if failed to resolve permission
		/// </summary>
		public int ErrorCode { get; set; }
	}
}
