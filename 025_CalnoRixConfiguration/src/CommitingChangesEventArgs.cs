using System.ComponentModel;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// Allows to cancel the commit execution
	/// </summary>
	public class CommitingChangesEventArgs : CancelEventArgs
	{
		/// <summary>
		/// Shared across all instances; the lock keeps ids unique when events are created on
		/// several threads, starting at 1.
		/// </summary>
		static int _transactionCount = 0;
		static object _initLock = new object();

		/// <summary>
		/// Every constructor chains here, so every instance gets a new transaction id.
		/// </summary>
		public CommitingChangesEventArgs()
		{
			lock (_initLock)
			{
				TransactionId = ++_transactionCount;
			}
		}

		/// <summary>
		/// Initializes a new instance of the CommitingChangesEventArgs class.
		/// </summary>
		/// <param name="options">The async options for committing changes.</param>
		public CommitingChangesEventArgs(AsyncOptions options) : this()
		{
			Options = options;
		}

		/// <summary>
		/// Initializes a new instance of the CommitingChangesEventArgs class.
		/// </summary>
		/// <param name="config">The configuration object that validates the command.</param>
		/// <param name="state">The async state of the current task.</param>
		public CommitingChangesEventArgs(object config, object state) : this()
		{
			ConfigurationObject = config;
			AsyncState = state;
		}

		/// <summary>
		/// Initializes a new instance of the CommitingChangesEventArgs class.
		/// </summary>
		/// <param name="config">The configuration object that validates the command.</param>
		/// <param name="state">The async state of the current task.</param>
		/// <param name="options">The async options for committing changes.</param>
		public CommitingChangesEventArgs(object config, object state, AsyncOptions options) : this(config, state)
		{
			Options = options;
		}


		public object ConfigurationObject { get; private set; }
		public object AsyncState { get; private set; }
		public int TransactionId { get; private set; }
		public AsyncOptions Options { get; private set; }
	}
}
