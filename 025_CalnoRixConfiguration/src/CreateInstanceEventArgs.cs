using System;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// The adapter needs a configuration object it has no copy of. A listener that handles the
	/// event supplies the instance, or asks the adapter to try loading again.
	/// </summary>
	public class CreateInstanceEventArgs<T> : EventArgs
	{
		public string InstanceName { get; set; }

		public T Instance { get; set; }

		public bool Handled { get; set; }

		public bool TryAgain { get; set; }

		/// <summary>
		/// A configuration object a handler supplies in place of the missing one, and how it syncs.
		/// </summary>
		public ConfigurationBaseObject ConfigurationObject { get; set; }

		public SyncType SyncType { get; set; }
	}
}
