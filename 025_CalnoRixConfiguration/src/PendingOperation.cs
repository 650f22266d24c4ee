namespace CalnoRix.Configuration
{
	/// <summary>
	/// An operation of the configuration adapter that waits for the ones queued before it.
	/// </summary>
	public class PendingOperation
	{
	}
}
