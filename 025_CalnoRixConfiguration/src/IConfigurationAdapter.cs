using System;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// What the program's components use of a configuration adapter: commits of changed
	/// configuration objects or model changes, the map of the loaded configuration, the model
	/// controllers it syncs, and the rollback of changes the store refused.
	/// </summary>
	public interface IConfigurationAdapter<T>
	{
		ConfigurationMap Map { get; }

		/// <summary>
		/// Raised with the updates the adapter rolled back after the store refused them.
		/// </summary>
		event EventHandler<ConfigurationUpdateEventsArgs> ConfigurationFailureAutoRollBacks;

		ICommitChangesAsyncResult BeginCommitChanges(object configObject, object state);

		ICommitChangesAsyncResult BeginCommitChanges(object configObject, object state, AsyncOptions options);

		ICommitChangesAsyncResult BeginCommitChanges(object configObject, object state, AsyncOptions options, AsyncCallback callback);

		CheckInReport EndCommitChanges(IAsyncResult ar);

		void CommitChanges(object configObject, object state, AsyncOptions options, AsyncCallback callback);

		void BeginCommit(IGeneralConfigurationController ctrl, ModelChanges[] changes, object state = null, AsyncOptions options = AsyncOptions.BackgroundOperation);

		void RegisterConfigurationController(IGeneralConfigurationController controller);

		void UnregisterConfigurationController(IGeneralConfigurationController controller);
	}
}
