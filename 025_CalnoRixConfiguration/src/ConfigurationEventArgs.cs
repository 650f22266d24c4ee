using System;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// Represents the event state when raising configuration events.
	/// </summary>
	public class ConfigurationEventArgs<T> : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the ConfigurationEventArgs class.
		/// </summary>
		/// <param name="instance">The configuration object that validate the command.</param>
		public ConfigurationEventArgs(T instance)
		{
			this.ConfigurationObject = instance;
		}

		/// <summary>
		/// Gets the configuration object of the event.
		/// </summary>
		public T ConfigurationObject
		{
			get;
			private set;
		}
	}

	/// <summary>
	/// Contains information on the configuration that was published.
	/// </summary>
	/// <typeparam name="T">Specific configuration class.</typeparam>
	public class PublishEventArgs<T> : ConfigurationEventArgs<T>
	{
		/// <summary>
		/// Initializes a new instance of the PublishEventArgs class.
		/// </summary>
		/// <param name="instance">The configuration object that was published.</param>
		public PublishEventArgs(T instance) : base(instance)
		{
		}

		/// <summary>
		/// Settable after construction, unlike the configuration object.
		/// </summary>
		public bool IsMigration
		{
			get;
			set;
		}
	}
}
