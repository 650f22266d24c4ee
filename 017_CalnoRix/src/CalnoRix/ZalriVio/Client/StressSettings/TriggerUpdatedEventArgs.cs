namespace CalnoRix.ZalriVio.Client.StressSettings
{
	/// <summary>
	/// Carries the trigger that changed with the new and the former value of what changed in it.
	/// </summary>
	public class TriggerUpdatedEventArgs<T> : TriggerEventArgs
	{
		public TriggerUpdatedEventArgs(IncidentTrigger trigger, T modified, T original) : base(trigger)
		{
			Modified = modified;
			Original = original;
		}

		public T Modified { get; private set; }

		public T Original { get; private set; }
	}
}
