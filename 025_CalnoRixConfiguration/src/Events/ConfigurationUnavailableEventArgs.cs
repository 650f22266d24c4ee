using System;
using CalnoRix.Configuration.Exceptions;

namespace CalnoRix.Configuration.Events
{
	/// <summary>
	/// A call to the configuration service failed. A listener that sets TryAgain has the call
	/// repeated instead of the adapter going offline.
	/// </summary>
	public class ConfigurationUnavailableEventArgs : EventArgs
	{
		public ConfigurationUnavailableEventArgs(ServiceUnavailableException exceptionDetails, ConfigurationInstanceDescriptor connectionDetails)
		{
			ExceptionDetails = exceptionDetails;
			ConnectionDetails = connectionDetails;
		}

		public ServiceUnavailableException ExceptionDetails { get; private set; }

		public ConfigurationInstanceDescriptor ConnectionDetails { get; private set; }

		public bool IsConfigurationLoaded { get; set; }

		public DateTime InvocationTime { get; set; }

		public DateTime FailureTime { get; set; }

		public string FailedMethod { get; set; }

		public int EnvelopSize { get; set; }

		public bool TryAgain { get; set; }
	}
}
