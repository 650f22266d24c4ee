using System;

namespace CalnoRix.Configuration.Events
{
	/// <summary>
	/// The configuration has been offline longer than allowed.
	/// </summary>
	public class OfflineRestrictionEventArgs : EventArgs
	{
		public OfflineRestrictionEventArgs(TimeSpan timeInOffline, TimeSpan maxAllowedTimeInOffline)
		{
			TimeInOffline = timeInOffline;
			MaxAllowedTimeInOffline = maxAllowedTimeInOffline;
		}

		public TimeSpan TimeInOffline { get; private set; }

		public TimeSpan MaxAllowedTimeInOffline { get; private set; }
	}
}
