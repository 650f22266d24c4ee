namespace CalnoRix.Configuration
{
	/// <summary>
	/// What the adapter's AuditFallback answers when auditing a commit failed: Cancel and Error stop
	/// the commit; the others let it go ahead.
	/// </summary>
	public enum AuditFallbackResult
	{
		Error,
		Cancel,
		Success,
		Quit,
		Revert
	}
}
