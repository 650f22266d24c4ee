using System;
using CalnoRix.Configuration.Communicaton;

namespace CalnoRix.Configuration.Events
{
	/// <summary>
	/// The connection to the configuration service changed to the given status.
	/// </summary>
	public class ConnectionStatusEventArgs : EventArgs
	{
		public ConnectionStatusEventArgs(ConfigurationConnectionStatus status)
		{
			Status = status;
		}

		public ConfigurationConnectionStatus Status { get; private set; }
	}
}
