using System.ComponentModel;

namespace CalnoRix.Configuration.Events
{
	/// <summary>
	/// The store already holds a configuration for the instance being connected. Listeners choose
	/// between the offline copy, overriding the stored one, or cancelling the connection.
	/// </summary>
	public class SharedConfigurationDiscoveredEventArgs : CancelEventArgs
	{
		public SharedConfigurationDiscoveredEventArgs(ConfigurationVersionStatus status, SyncMethod returnMethod, ConfigurationBaseObject importCandidate)
		{
			Status = status;
			ReturnMethod = returnMethod;
			ImportCandidate = importCandidate;
		}

		/// <summary>
		/// The status of the local copy.
		/// </summary>
		public ConfigurationVersionStatus Status { get; private set; }

		/// <summary>
		/// The follow-up the store answered with.
		/// </summary>
		public SyncMethod ReturnMethod { get; private set; }

		/// <summary>
		/// The local settings that could be imported over the stored ones.
		/// </summary>
		public ConfigurationBaseObject ImportCandidate { get; private set; }

		public bool UseOfflineConfiguration { get; set; }

		public bool OverrideExisting { get; set; }

		/// <summary>
		/// With OverrideExisting, a blank configuration is published instead of the local one.
		/// </summary>
		public bool StartBlankConfiguration { get; set; }

		public bool IsUserHavePreviousSettings => ImportCandidate != null;
	}
}
