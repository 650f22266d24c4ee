/*
 * Kinds of sync, from full to add-only or offline recovery.
 */
namespace CalnoRix.Configuration
{
	public enum SyncType
	{
		None,
		Full,
		AddOnly,
		RecoverFromOffline
	}
}
