using System;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// The adapter asks its listeners for a string it can't work out itself, such as the folder of
	/// its cache. A listener that answers sets Response and marks the event Handled.
	/// </summary>
	public class QueryStringEventArgs : EventArgs
	{
		public bool Handled { get; set; }

		public string Response { get; set; }
	}
}
