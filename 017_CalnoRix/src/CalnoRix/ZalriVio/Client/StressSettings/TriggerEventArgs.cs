using System;

namespace CalnoRix.ZalriVio.Client.StressSettings
{
	/// <summary>
	/// Carries the trigger that changed.
	/// </summary>
	public class TriggerEventArgs : EventArgs
	{
		public TriggerEventArgs(IncidentTrigger trigger)
		{
			Trigger = trigger;
		}

		public IncidentTrigger Trigger { get; private set; }
	}
}
