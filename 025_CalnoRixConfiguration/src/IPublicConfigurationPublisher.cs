/*
 * Publishes configuration data of type T. Callers can subscribe to events raised around waiting
 * for a version and around publishing. Further events report publish failure, configuration
 * upgrade failure and discovery of shared configuration. Settable properties carry a core-cache
 * publish action, an upgrade permission flag and a migration-data builder.
 */
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Communicaton.Models;
using System;
using CalnoRix.Configuration.Events;


namespace CalnoRix.Configuration
{
	public interface IPublicConfigurationPublisher<T>
	{
		event EventHandler<WaitForVersionEventArgs> BeginWaitingForVersion;

		event EventHandler<WaitForVersionEventArgs> WaitingForVersionProgress;

		event EventHandler<WaitForVersionEventArgs> EndWaitingForVersion;


		event EventHandler<PublishConfigurationEventArgs<T>> BeforePublish;

		event EventHandler<PublishEventArgs<T>> AfterPublish;

		event EventHandler<PublishFailedEventArgs> PublishFailed;

		event EventHandler<EventArgs> ConfigurationUpgradeFailed;

		event EventHandler<SharedConfigurationDiscoveredEventArgs> SharedConfigurationFound;

		/// <summary>
		/// Settable delegate. The publisher invokes whatever action callers assign here.
		/// </summary>
		Action PublishCoreCache { get; set; }

		bool AllowConfigurationUpgrade { get; set; }

		/// <summary>
		/// Hook that builds the migration data from a T, its revision and the highest revision.
		/// </summary>
		Func<T, int, long, MigrationData> FillMigrationDataFunc { get; set; }
	}
}
