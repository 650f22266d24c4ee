namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
	using Newtonsoft.Json;
	using System.Collections.Generic;


	/// <summary>
	/// Validates users permissions are valid for Solve.
	/// </summary>
	public class ValidateSolveUsersRequest
	{
		/// <summary>
		/// Unique identifier for request
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string RequestId { get; set; }

		/// <summary>
		/// List of user principal names to validate   
		/// </summary>
		public ICollection<string> Upns { get; set; }

		/// <summary>
		/// List of users to validate
		/// </summary>
		public ICollection<UserAuthorization> Users { get; set; }
	}

}
