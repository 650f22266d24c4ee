/*
 * Event data that holds a System.Management ConnectionOptions, which handlers can read or replace;
 * it is null until set.
 */
using System;
using System.Management;

namespace CalnoRix.WMI
{
	public class WmiConnectionEventArgs : EventArgs
	{
		private ConnectionOptions connection;
		public WmiConnectionEventArgs() {}

		public ConnectionOptions Connection
		{
			get { return this.connection; }
			set { this.connection = value; }
		}
	}
}
