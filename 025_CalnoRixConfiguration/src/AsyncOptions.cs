namespace CalnoRix.Configuration
{
	/// <summary>
	/// How a commit of configuration changes runs: whether the caller waits for the store, and
	/// whether the work starts at once, in the background, or joins work already queued.
	/// </summary>
	public enum AsyncOptions
	{
		None,
		UIAware,
		Asynchronous,
		ImmediateStart,
		BackgroundOperation,
		CompleteOnCallback,
		Configuration,
		ContinueAsyncWork,
		DoNotWaitForServer,
		FireAndForget,
		UpdateInBackgroundWithoutSynchronization,
		WaitForCompletion,
		WaitPendingOperations
	}
}
