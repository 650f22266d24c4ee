using System;

namespace CalnoRix.Configuration.Events
{
	/// <summary>
	/// A publish failed. A listener that sets TryAgain has the adapter publish once more instead
	/// of going offline.
	/// </summary>
	public class PublishFailedEventArgs : EventArgs
	{
		public PublishFailedEventArgs(Exception error)
		{
			Error = error;
		}

		public Exception Error { get; private set; }

		public bool TryAgain { get; set; }
	}
}
