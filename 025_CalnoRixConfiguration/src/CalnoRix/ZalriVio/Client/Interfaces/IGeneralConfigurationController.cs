using System;
using System.Linq;
using CalnoRix.Configuration.Communicaton.Models;
using System.IO;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
	/// <summary>
	/// Loads, tracks and commits the model of one product's configuration.
	/// </summary>
	public interface IGeneralConfigurationController
	{
		/// <summary>
		/// Fills the model from a cached stream, and Unload writes it out to a stream.
		/// </summary>
		void Load(Stream cacheFile);
		void Unload(Stream file);

		ModelDescriptor ModelDescriptor { get; }
		ModelVersion Version { get; }

		/// <summary>
		/// The adapter initializes models in ascending PublishOrder and applies commit responses in
		/// ascending UpdateOrder.
		/// </summary>
		int PublishOrder { get; }
		int UpdateOrder { get; }

		bool IsSharedStorage { get; }
		bool NotifyChanges { get; }
		bool Impersonate { get; }

		void SetUpgrade();

		/// <summary>
		/// Obsolete; the compiler warns on each use, so new code should use ComputersComponent.
		/// </summary>
		[Obsolete("Use ComputersComponent instead")]
		void AcceptChanges(ModelChanges response);

		[Obsolete("Use ComputersComponent instead")]
		void AcceptCommitResponse(ModelChanges request, ModelChanges response, object state = null);
		/// <summary>
		/// Replaces the local model with the data sent by the server.
		/// </summary>
		void ApplyServerVersion(ModelData data);

        /// <summary>
		/// The model was restore from the before offline data, so the connection status is changed to Online
		/// but reseting the data to a noninitialized state is not required (offline changes will be synced to the server)
		/// </summary>
		void ExitOfflineMode();

		/// <summary>
		/// Starts a model at the given revision.
		/// </summary>
		void InitializeModel(int revision);

		/// <summary>
		/// Marks pending changes as failed, along with the state passed in and the exception.
		/// </summary>
		void FailPendingChanges(ModelChanges changes, object state, Exception exp);

		/// <summary>
		/// Check HasAsyncChanges before calling GetAsyncChanges.
		/// </summary>
		bool HasAsyncChanges();
		ModelChanges GetAsyncChanges();

		/// <summary>
		/// Builds the model from a configuration object of the older form.
		/// </summary>
		void ReadModelFromOldObject(object configInstance);
		ModelData GetModel();

		object WriteChangesToLDSConfigObject(ModelChanges changes);

		[Obsolete("Use ComputersComponent instead")]
		void CommitAsync();
	}
}
