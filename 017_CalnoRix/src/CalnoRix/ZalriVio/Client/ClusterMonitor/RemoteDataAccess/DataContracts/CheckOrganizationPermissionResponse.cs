namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
	/// <summary>
	/// http response from CheckOrganizationPermission
	/// </summary>
	public class CheckOrganizationPermissionResponse
	{
		/// <summary>
		/// true if user has permission to call site or organization
		/// </summary>
		public bool HasAccess { get; set; }


		/// <summary>
		/// error code in http response
		/// </summary>
		public int ErrorCode { get; set; }
		/// <summary>
		/// error message in http response
		/// </summary>
		public string ErrorMessage { get; set; }
	}
}
