using System.ComponentModel;

namespace CalnoRix.Configuration.Events
{
	/// <summary>
	/// The adapter is back online and about to merge what changed on the server meanwhile.
	/// Listeners may cancel the recovery, giving a reason.
	/// </summary>
	public class RecoveringFromOfflineEventArgs : CancelEventArgs
	{
		public ApplicationPendingChangesInfo ServerChanges { get; set; }

		public string Reason { get; set; }
	}
}
