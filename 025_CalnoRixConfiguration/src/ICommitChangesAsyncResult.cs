using System;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// A commit of configuration changes under way: once complete, whether it succeeded, the
	/// report of the check-in or the exception that ended it.
	/// </summary>
	public interface ICommitChangesAsyncResult : IAsyncResult
	{
		bool IsSuccess { get; }

		CheckInReport ReturnValue { get; }

		Exception Exception { get; }

		int TransactionId { get; }
	}
}
