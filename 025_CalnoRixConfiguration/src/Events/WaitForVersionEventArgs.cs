using System;

namespace CalnoRix.Configuration.Events
{
	/// <summary>
	/// A wait for the store to finish a version (a publish or an upgrade), with its progress.
	/// </summary>
	public class WaitForVersionEventArgs : EventArgs
	{
		public AsyncActionInfo AsyncInfo { get; set; }
	}
}
