using System.ComponentModel;

namespace CalnoRix.Configuration.Events
{
	/// <summary>
	/// A configuration about to be published, and the way the adapter came to publish it.
	/// Listeners may replace the object or cancel the publish.
	/// </summary>
	public class PublishConfigurationEventArgs<T> : CancelEventArgs
	{
		public T ConfigurationObject { get; set; }

		public SyncMethod ReturnMethod { get; set; }

		/// <summary>
		/// Set by a listener that changed ConfigurationObject, so the adapter publishes the changed one.
		/// </summary>
		public bool InstanceWasModified { get; set; }
	}
}
