/*
 * Keeps a generic configuration adapter's per-model caches and its server state in step.
 * LoadHybridConfigurationFromCache and SaveHybridConfigurationToCache read and write one
 * ProtoBuf-serialized ModelVersion in all.dat, plus one .dat file per model controller, under a
 * cache folder named after the instance. Both methods also refill the name-to-controller
 * dictionary that FindModel reads. SyncModels asks the server which models need work, groups the
 * answer by sync method, fetches changes or full versions, and applies them in controller priority
 * order. LoadConfigurationObject picks the cached or default object, checks pending updates,
 * raises the discovery event, then follows up by syncing, fetching, publishing, recovering offline
 * edits or upgrading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using libSecureStream;
using ProtoBuf;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Events;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.Configuration.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.Configuration
{
	public partial class ConfigurationAdapter<T> : ConfigurationBaseObject, IConfigurationAdapter<T>, IPublicConfigurationPublisher<T> where T : class
	{
		/// <summary>
		/// Restores the version marker and each controller's model from the cache folder. A model
		/// whose file is missing or fails to load is loaded with null, and the marker is reset to a
		/// fresh ModelVersion. So one missing or broken model makes the whole cached version count
		/// as unknown.
		/// </summary>
		private void LoadHybridConfigurationFromCache()
		{
			string name = this.InstanceDescriptor.Name;
			string path = this.GetCacheFolder() + "\\" + name;
			if (!Directory.Exists(path))
			{
				SecureStream.CreateDirectory(path);
			}
			// "all" names the shared version file beside the per-model files, so a model whose
			// ModelName is "all" would use the same file name.
			string text = "all";
			string path2 = path + "\\" + text + ".dat";
			if (File.Exists(path2))
			{
				try
				{
					using (FileStream fileStream = SecureStream.GetFileStream(path2, FileMode.Open))
					{
						// If reading fails, the error is logged and the field keeps its previous
						// value; the null check below replaces only a null.
						this.c915cf77b05f84b08306eb9236cbe7a14 = Serializer.Deserialize<ModelVersion>(fileStream);
					}
				}
				catch (Exception ex)
				{
					ConfigurationAdapter<T>.cdd5e4fddc09f1d4348e2628cdcacd96f.Error("Failed to configuration metadata cache file - " + path2, ex);
				}
			}
			if (this.c915cf77b05f84b08306eb9236cbe7a14 == null)
			{
				this.c915cf77b05f84b08306eb9236cbe7a14 = new ModelVersion();
			}
			// Each controller is registered in the lookup dictionary before its file is read, so
			// FindModel can find it even when its cache file is absent or broken.
			foreach (IGeneralConfigurationController generalConfigurationController in this.cfcab4f830f2bae1282bf7e4ae9751509)
			{
				text = generalConfigurationController.ModelDescriptor.ModelName;
				this.cb6eb5c6b1ff9c3e3e8913aaaa7c8d699[text] = generalConfigurationController;
				path2 = path + "\\" + text + ".dat";
				if (File.Exists(path2))
				{
					try
					{
						using (FileStream fileStream2 = SecureStream.GetFileStream(path2, FileMode.Open))
						{
							ConfigurationAdapter<T>.Verbose("Load controller from cache: " + generalConfigurationController.ModelDescriptor.ModelName);
							generalConfigurationController.Load(fileStream2);
						}
						// Skips the reset at the end of the loop body, which runs only when the
						// file does not exist.
						continue;
					}
					catch (Exception ex2)
					{
						ConfigurationAdapter<T>.cdd5e4fddc09f1d4348e2628cdcacd96f.Error("Failed to load model cache file - " + path2, ex2);
						// Load(null) gives the controller an empty start, and the new marker stops
						// the stored overall version from claiming this model's data.
						generalConfigurationController.Load(null);
						this.c915cf77b05f84b08306eb9236cbe7a14 = new ModelVersion();
						continue;
					}
				}
				generalConfigurationController.Load(null);
				this.c915cf77b05f84b08306eb9236cbe7a14 = new ModelVersion();
			}
		}

		/// <summary>
		/// Writes each controller's model to its own file, then writes the version marker to
		/// all.dat last. A controller that fails to save is logged and the marker is reset, so the
		/// next load does not trust a version that lacks that model's data. The marker write itself
		/// is not wrapped, so its exceptions reach the caller.
		/// </summary>
		private void SaveHybridConfigurationToCache()
		{
			string name = this.InstanceDescriptor.Name;
			string path = this.GetCacheFolder() + "\\" + name;
			if (!Directory.Exists(path))
			{
				SecureStream.CreateDirectory(path);
			}
			if (this.c915cf77b05f84b08306eb9236cbe7a14 == null)
			{
				this.c915cf77b05f84b08306eb9236cbe7a14 = new ModelVersion();
			}
			foreach (IGeneralConfigurationController generalConfigurationController in this.cfcab4f830f2bae1282bf7e4ae9751509)
			{
				try
				{
					string modelName = generalConfigurationController.ModelDescriptor.ModelName;
					this.cb6eb5c6b1ff9c3e3e8913aaaa7c8d699[modelName] = generalConfigurationController;
					// OpenOrCreate keeps any existing bytes, which is why the length is cut after
					// writing.
					using (FileStream fileStream = SecureStream.GetFileStream(path + "\\" + modelName + ".dat", FileMode.OpenOrCreate))
					{
						generalConfigurationController.Unload(fileStream);
						// Truncating at the write position drops the tail of a longer earlier
						// file. For example, an old 500-byte file rewritten with 300 bytes would
						// otherwise keep 200 stale bytes that the next deserialize would read.
						fileStream.SetLength(fileStream.Position);
						fileStream.Flush();
					}
				}
				catch (Exception ex)
				{
					ConfigurationAdapter<T>.cdd5e4fddc09f1d4348e2628cdcacd96f.Error("Failed to save model " + generalConfigurationController.ModelDescriptor.ModelName + " to cache.", ex);
					this.c915cf77b05f84b08306eb9236cbe7a14 = new ModelVersion();
				}
			}
			string text = "all";
			using (FileStream fileStream2 = SecureStream.GetFileStream(path + "\\" + text + ".dat", FileMode.OpenOrCreate))
			{
				Serializer.Serialize<ModelVersion>(fileStream2, this.c915cf77b05f84b08306eb9236cbe7a14);
				fileStream2.SetLength(fileStream2.Position);
				fileStream2.Flush();
			}
		}

		/// <summary>
		/// InitAllModels resets every controller to the current Revision first, even when the sync
		/// is then skipped. A true value in c5d216b650ccf047fc5463cdf5bdbcc56 ends the method after
		/// that step.
		/// </summary>
		private void SyncModels(InstanceStatus result, ConfigurationVersionDescriptor currentVersion, bool InitDefaultModels = false, bool InitAllModels = false)
		{
			if (InitAllModels)
			{
				foreach (IGeneralConfigurationController generalConfigurationController in this.cfcab4f830f2bae1282bf7e4ae9751509)
				{
					generalConfigurationController.InitializeModel(this.Revision);
				}
			}
			if (this.c5d216b650ccf047fc5463cdf5bdbcc56)
			{
				return;
			}
			// A missing status is treated as a request for the latest version.
			if (result == null || result.All == null)
			{
				result = new InstanceStatus
				{
					All = new ModelSyncStatus
					{
						Method = SyncMethod.LatestVersion
					}
				};
			}
			// A zero revision returns before any server call, even after the default status was
			// built.
			if (currentVersion.Revision == 0U)
			{
				return;
			}
			// This descriptor, built from currentVersion, is the one passed to every server call
			// below.
			ConfigurationVersionDescriptor configurationVersionDescriptor = new ConfigurationVersionDescriptor(currentVersion);
			bool flag = false;
			// For the four server-driven methods, the status is refreshed from
			// GetPendingUpdatesStatus, and flag records that the refresh happened. None returns at
			// once; Sync, OfflineSync and OutdatedVersion keep the given status.
			switch (result.All.Method)
			{
			case SyncMethod.None:
				return;
			case SyncMethod.LatestVersion:
			case SyncMethod.Publish:
			case SyncMethod.Upgrade:
			case SyncMethod.WaitForLatestVersion:
			{
				flag = true;
				PendingUpdatesStatus pendingUpdatesStatus = this.GetPendingUpdatesStatus(configurationVersionDescriptor, false, null, true, false);
				ConfigurationAdapter<T>.Debug(string.Format("GetPendingUpdatesStatus() in SyncModels() returned FollowUpMethod '{0}'", pendingUpdatesStatus.FollowUpMethod));
				result = pendingUpdatesStatus.ModelsStatus;
				if (result == null)
				{
					ConfigurationAdapter<T>.Debug(string.Format("ModelsStatus is missing in response. FollowUpMethod: '{0}'", pendingUpdatesStatus.FollowUpMethod));
					return;
				}
				break;
			}
			}
			// Runs on the possibly refreshed status. None only ends the sync; any other method
			// hands the decision to the per-model list.
			switch (result.All.Method)
			{
			case SyncMethod.None:
				// The non-short-circuit & evaluates both operands. After a refresh during default
				// init, a NotJoined model on a secure configuration is raised as an error.
				if (InitDefaultModels & flag)
				{
					ModelVersion model = result.All.Model;
					if (model != null && model.GetVersionStatus() == ConfigurationVersionStatus.NotJoined && this.InstanceDescriptor.IsSecureConfiguration)
					{
						throw new ServiceUnavailableException("An error occurred while getting a partial copy of the organization configuration.");
					}
				}
				ConfigurationAdapter<T>.Debug("Returning from SyncModels() due to SyncMethod.None");
				return;
			default:
				if (result.Models != null)
				{
					ConfigurationAdapter<T>.Debug("Processing response models ...");
					// Each model status is paired with its controller by name. A pair is kept only
					// when GetSyncStatus reports Supported and a controller is registered. Pairs
					// are then grouped by the model's own Method, so one response can mix Sync and
					// LatestVersion models.
					IEnumerable<IGrouping<SyncMethod, ConfigurationAdapter<T>.ModelControllerPair<ModelSyncStatus, IGeneralConfigurationController>>> enumerable = from ms in result.Models
					select new ConfigurationAdapter<T>.ModelControllerPair<ModelSyncStatus, IGeneralConfigurationController>(ms, this.FindModel(ms.Model.ModelName)) into t
					where t.Model.GetSyncStatus() == SupportedSyncStatus.Supported
					select t into tx
					where tx.Controller != null
					select tx into con
					group con by con.Model.Method;
					List<ConfigurationAdapter<T>.PendingModelUpdate> list = new List<ConfigurationAdapter<T>.PendingModelUpdate>();
					foreach (IGrouping<SyncMethod, ConfigurationAdapter<T>.ModelControllerPair<ModelSyncStatus, IGeneralConfigurationController>> grouping in enumerable)
					{
						SyncMethod key = grouping.Key;
						// The models of one group are sent to the server in a single request.
						ModelVersion[] modelsVersion = (from m in grouping
						select m.Model.Model).ToArray<ModelVersion>();
						// Groups with any other method add nothing to the list.
						switch (key)
						{
						case SyncMethod.Sync:
						case SyncMethod.OfflineSync:
							foreach (ModelChanges model2 in this.GetPendingUpdates(configurationVersionDescriptor, modelsVersion, true).Updates.Models)
							{
								list.Add(new ConfigurationAdapter<T>.PendingModelUpdate(this.FindModel(model2.Version.ModelName), key, model2));
							}
							break;
						case SyncMethod.LatestVersion:
							// A failed fetch resets result.All.Model, which is stored as the
							// marker at the end, so the cache does not claim the failed version.
							// For a secure configuration during default init, the failure is
							// raised instead.
							try
							{
								foreach (ModelData model3 in this.GetLatestVersion(configurationVersionDescriptor, modelsVersion).Instance.Models)
								{
									list.Add(new ConfigurationAdapter<T>.PendingModelUpdate(this.FindModel(model3.Version.ModelName), key, model3));
								}
							}
							catch (Exception ex)
							{
								result.All.Model = new ModelVersion();
								ConfigurationAdapter<T>.cdd5e4fddc09f1d4348e2628cdcacd96f.Error("Failed to get the latest version from one  or more of the relational models", ex);
								if (InitDefaultModels && this.InstanceDescriptor.IsSecureConfiguration)
								{
									throw new ServiceUnavailableException("An error occurred while getting a partial copy of the organization configuration.");
								}
							}
							break;
						}
					}
					// Updates run in ascending controller Priority. For example, a Priority 1
					// model is updated before a Priority 5 model even if their groups arrived in
					// the other order. OfflineSync first leaves offline mode, then accepts changes
					// the same way Sync does.
					foreach (ConfigurationAdapter<T>.PendingModelUpdate modelUpdate in list.OrderBy(update => update.Controller.ModelDescriptor.Priority).ToArray<ConfigurationAdapter<T>.PendingModelUpdate>())
					{
						switch (modelUpdate.Method)
						{
						case SyncMethod.Sync:
							modelUpdate.Controller.AcceptChanges((ModelChanges)modelUpdate.Data);
							break;
						case SyncMethod.LatestVersion:
							modelUpdate.Controller.ApplyServerVersion((ModelData)modelUpdate.Data);
							break;
						case SyncMethod.OfflineSync:
							modelUpdate.Controller.ExitOfflineMode();
							modelUpdate.Controller.AcceptChanges((ModelChanges)modelUpdate.Data);
							break;
						}
					}
					// The marker is replaced only when every update above ran without throwing.
					this.c915cf77b05f84b08306eb9236cbe7a14 = result.All.Model;
				}
				return;
			}
		}

		/// <summary>
		/// Sets the status to None when the local version is missing or its timestamp is at least
		/// the server's. For example, local 120 against server 100 gives None, while local 90 keeps
		/// the server's method. The same object is changed and returned.
		/// </summary>
		private ModelSyncStatus IgnoreOutdated(ModelSyncStatus model_sync_status, ModelVersion current_version)
		{
			long? num;
			if (current_version == null)
			{
				num = null;
			}
			else
			{
				num = new long?(current_version.UpdateTimestamp);
			}
			long? num2 = num;
			long updateTimestamp = model_sync_status.Model.UpdateTimestamp;
			if (num2 == null || num2.GetValueOrDefault() >= updateTimestamp)
			{
				model_sync_status.Method = SyncMethod.None;
			}
			return model_sync_status;
		}

		private IGeneralConfigurationController FindModel(string model_name)
		{
			IGeneralConfigurationController result;
			// A null name maps to the empty key; an unknown name returns null instead of throwing,
			// so callers must check the result.
			this.cb6eb5c6b1ff9c3e3e8913aaaa7c8d699.TryGetValue(model_name ?? string.Empty, out result);
			return result;
		}

		/// <summary>
		/// Returns the object to use and the server's per-model status. The steps run in this
		/// order: cache then default, pending-update check with revision check, early return when
		/// storage is not shared, discovery event, and one follow-up action. The finally block
		/// refreshes keep-alive even when an exception leaves.
		/// </summary>
		private ConfigurationAdapter<T>.LoadConfigurationObjectResult LoadConfigurationObject()
		{
			ConfigurationAdapter<T>.LoadConfigurationObjectResult result = new ConfigurationAdapter<T>.LoadConfigurationObjectResult();
			result.Models = new InstanceStatus();
			if (this.InstanceDescriptor == null)
			{
				throw new Exception("Provider was not bounded to a specific instance. Could not load configuration.");
			}
			ConfigurationBaseObject configurationBaseObject = null;
			bool flag = false;
			try
			{
				ConfigurationAdapter<T>.Debug("Loading cached configuration");
				ConfigurationAdapter<T>.CachedObject cachedObject = this.LoadCache(this.InstanceDescriptor.Name);
				configurationBaseObject = cachedObject.ConfigurationObject;
				// The field is true only for cache versions 1 and 2.
				this.c9c9bb7f5b04b66e5a994615fdac73530 = (cachedObject != null && cachedObject.CacheVersion > 0 && cachedObject.CacheVersion < 3);
				if (configurationBaseObject == null)
				{
					ConfigurationAdapter<T>.Verbose("Loading default configuration");
					cachedObject = this.lastConfugurationCache();
					// flag records that a default object is in use, and PublishOnCreate receives
					// it.
					flag = true;
					configurationBaseObject = cachedObject.ConfigurationObject;
				}
				ConfigurationVersionDescriptor currentVersion = configurationBaseObject.ToVersionDescriptor();
				ConfigurationAdapter<T>.Debug("Checking pending updates for version " + currentVersion.VersionNumber.ToString());
				ConfigurationAdapter<T>.Verbose(string.Format("Before get Revision: {0}|{1}|{2}", currentVersion.InstanceName, currentVersion.Revision, currentVersion.CallerId));
				// The last argument is true when configuration upgrade is not allowed.
				PendingUpdatesStatus pendingUpdatesStatus = this.GetPendingUpdatesStatus(currentVersion, false, null, false, !this.AllowConfigurationUpgrade);
				ConfigurationAdapter<T>.Verbose(string.Format("After Get Revision: {0}|{1}|{2}|{3}", new object[]
				{
					pendingUpdatesStatus.Revision,
					pendingUpdatesStatus.IsSuccess,
					pendingUpdatesStatus.Message,
					pendingUpdatesStatus.FollowUpMethod
				}));
				// Runs before the shared-storage check, so offline loads are checked too.
				this.VerifyRevision(pendingUpdatesStatus.Revision);
				// Without shared storage, the result keeps the empty InstanceStatus built at the
				// start instead of server model status.
				if (!this.IsSharedStorage)
				{
					ConfigurationAdapter<T>.Verbose("Offline Configuration. Skipping connection to configuration service provider.");
					result.ElementsObject = configurationBaseObject;
					return result;
				}
				result.Models = pendingUpdatesStatus.ModelsStatus;
				this.UpdateKeepAlive();
				// reset is assigned inside the else-if condition below, and PublishOnCreate later
				// receives it.
				bool reset = false;
				if (this.IsSharedStorage)
				{
					ConfigurationAdapter<T>.Verbose("Checking for imported settings.");
					ConfigurationBaseObject configurationBaseObject2 = null;
					if (configurationBaseObject.Status != ConfigurationVersionStatus.Joined && this.LoadLastConfigurationFile(out configurationBaseObject2))
					{
						configurationBaseObject2 = configurationBaseObject;
					}
					SharedConfigurationDiscoveredEventArgs e = new SharedConfigurationDiscoveredEventArgs(configurationBaseObject.Status, pendingUpdatesStatus.FollowUpMethod, configurationBaseObject2);
					ConfigurationAdapter<T>.Verbose("Notifying on shared configuration.");
					this.OnConfigurationDiscovered(e);
					// Cancelling aborts the whole load by exception; the finally block still runs.
					if (e.Cancel)
					{
						throw new OperationCanceledException();
					}
					if (e.UseOfflineConfiguration)
					{
						ConfigurationAdapter<T>.Verbose("Offline configuration mode was requested.");
						this.InstanceDescriptor.OfflineMode = true;
						this.SwitchToOfflineMode(false);
						// Clearing the follow-up flag means no server action is taken below.
						pendingUpdatesStatus.HasFollowUpOperation = false;
					}
					else if (reset = e.OverrideExisting)
					{
						ConfigurationAdapter<T>.Verbose("Overriding existing configuration.");
						// Overriding forces Publish whatever follow-up the server reported.
						pendingUpdatesStatus.FollowUpMethod = SyncMethod.Publish;
						pendingUpdatesStatus.HasFollowUpOperation = true;
						if (e.StartBlankConfiguration)
						{
							ConfigurationAdapter<T>.Verbose("Creatign blank configuration");
							cachedObject = this.lastConfugurationCache();
							flag = true;
							configurationBaseObject = cachedObject.ConfigurationObject;
							currentVersion = configurationBaseObject.ToVersionDescriptor();
						}
						else if (e.IsUserHavePreviousSettings && e.ImportCandidate != configurationBaseObject)
						{
							// The candidate replaces both the working object and the cache entry's
							// object, so PublishOnCreate publishes the imported settings.
							configurationBaseObject = e.ImportCandidate;
							cachedObject.ConfigurationObject = configurationBaseObject;
							currentVersion = configurationBaseObject.ToVersionDescriptor();
						}
					}
				}
				if (pendingUpdatesStatus.HasFollowUpOperation)
				{
					switch (pendingUpdatesStatus.FollowUpMethod)
					{
					case SyncMethod.Sync:
					{
						ConfigurationAdapter<T>.Verbose("Getting pending changes..");
						ConfigurationUpdate pendingChanges = this.GetPendingUpdates(currentVersion, null, false);
						// Scans for an Add at the deleted built-in roles path. The first match
						// sets the static IgnoreCostumableRules, and break leaves only this loop.
						foreach (ConfigurationElementUpdate configurationElementUpdate in pendingChanges.ElementUpdates)
						{
							if (configurationElementUpdate.UpdateType == UpdateRequestType.Add)
							{
								if (configurationElementUpdate.ElementPath.Equals("PublicConfiguration\\SecurityPolicyRoles\\DeletedBuiltInRoles", StringComparison.OrdinalIgnoreCase))
								{
									ConfigurationBaseObject.IgnoreCostumableRules = true;
									break;
								}
							}
						}
						// The fetched changes are applied to the loaded object in place.
						configurationBaseObject.SyncUpdatesForUnbindedObject(pendingChanges);
						ConfigurationAdapter<T>.Verbose("Configuration was synced with version " + configurationBaseObject.VersionNumber.ToString());
						break;
					}
					case SyncMethod.LatestVersion:
						ConfigurationAdapter<T>.Verbose("Getting latest version during load");
						configurationBaseObject = this.GetLatestVersion(currentVersion, configurationBaseObject).ConfigurationObject;
						break;
					case SyncMethod.Publish:
						ConfigurationAdapter<T>.Verbose("No instance on storage. Publishing version " + configurationBaseObject.VersionNumber.ToString());
						configurationBaseObject = this.PublishOnCreate(cachedObject, flag, reset, pendingUpdatesStatus.RequiredDataCode);
						break;
					case SyncMethod.OfflineSync:
						ConfigurationAdapter<T>.Verbose("Recovering from offline changes.");
						configurationBaseObject = this.RecoverFromOfflineChanges(configurationBaseObject, currentVersion, cachedObject.SyncType);
						break;
					case SyncMethod.WaitForLatestVersion:
					{
						ConfigurationAdapter<T>.Verbose("Waiting for configuration latest version.");
						// Raises the publish-required event with an object read from the cached
						// configuration, then checks the revision and returns the latest server
						// version directly.
						PublishConfigurationEventArgs<T> configurationEventArgs = this.GetConfigurationEventArgs(SyncMethod.WaitForLatestVersion, cachedObject.ConfigurationObject);
						this.OnConfigurationPublishRequired(configurationEventArgs);
						this.VerifyRevision(currentVersion);
						result.ElementsObject = this.GetLatestVersion(currentVersion, configurationBaseObject).ConfigurationObject;
						return result;
					}
					case SyncMethod.Upgrade:
						ConfigurationAdapter<T>.Verbose("Upgrading Configuration");
						configurationBaseObject = this.DoUpgradeConfigurationVersion(currentVersion, configurationBaseObject, pendingUpdatesStatus.RequiredDataCode > 0);
						break;
					// An organization revision this console does not support switches to offline
					// mode and keeps the current object.
					case SyncMethod.OutdatedVersion:
						ConfigurationAdapter<T>.Verbose(string.Format("eventName=consoleDoesNotSupportOrgRevision consoleMaxRevision={0}, orgRevision={1}", this.MaxRevision, pendingUpdatesStatus.Revision));
						this.SwitchToOfflineMode(false);
						break;
					}
				}
				else
				{
					ConfigurationAdapter<T>.Verbose("No pending updates");
				}
				result.ElementsObject = configurationBaseObject;
				return result;
			}
			finally
			{
				this.UpdateKeepAlive();
			}
		}

		/// <summary>
		/// Fetches the latest server version and passes it to syncChanged. With SyncType None it
		/// returns that version, and local edits are not replayed. Otherwise the overload checks
		/// them in.
		/// </summary>
		private ConfigurationBaseObject RecoverFromOfflineChanges(ConfigurationBaseObject original_cached, ConfigurationVersionDescriptor cachedVersion, SyncType syncType)
		{
			ConfigurationLatestVersionResponse latestVersion = this.GetLatestVersion(cachedVersion, original_cached);
			this.syncChanged(latestVersion);
			ConfigurationBaseObject configurationObject = latestVersion.ConfigurationObject;
			if (syncType == SyncType.None)
			{
				return configurationObject;
			}
			return this.RecoverFromOfflineChanges(original_cached, configurationObject);
		}

		/// <summary>
		/// Maps the cached object's elements with a serializer at the latest revision (0 when
		/// latest is null) and computes the local changes against latest.
		/// OfflineRecoveryNotAllowedException or an empty change set returns latest unchanged.
		/// After check-in, committed updates and then external updates are applied to latest, and
		/// failed ones are reported.
		/// </summary>
		private ConfigurationBaseObject RecoverFromOfflineChanges(ConfigurationBaseObject OriginalCached, ConfigurationBaseObject latest)
		{
			ConfigurationMap configurationMap = new ConfigurationMap();
			ModelSerializer modelSerializer = new ModelSerializer((latest == null) ? 0 : latest.Revision);
			modelSerializer.CreateInstance(typeof(T), OriginalCached.RootElement, new CreateElementArguments(0L, this.RootElementName));
			ConfigurationMap map = modelSerializer.map;
			ApplicationPendingChangesInfo applicationPendingChangesInfo = null;
			try
			{
				applicationPendingChangesInfo = this.ComputeExternalChanges(OriginalCached, map, latest, configurationMap);
			}
			catch (OfflineRecoveryNotAllowedException)
			{
				return latest;
			}
			if (applicationPendingChangesInfo.IsEmpty)
			{
				return latest;
			}
			ConfigurationCheckInRequest request = new ConfigurationCheckInRequest(latest);
			request.FillChanges(applicationPendingChangesInfo);
			ConfigurationCheckInResponse response = this.ApplyChanges(request);
			// The version descriptor is updated from the response before any updates are applied.
			latest.UpdateVersionDescriptor(response);
			CheckInReport checkInReport = new CheckInReport(response, applicationPendingChangesInfo.MostRecentMap, configurationMap);
			latest.SyncUpdatesForUnbindedObject(checkInReport.CommitedUpdates);
			latest.SyncUpdatesForUnbindedObject(checkInReport.ExternalUpdates);
			this.OnUpdateStatusChange(checkInReport.FailedUpdates);
			return latest;
		}

		private PublishConfigurationEventArgs<T> GetConfigurationEventArgs(SyncMethod parentMethod, ConfigurationBaseObject configObject)
		{
			// ReturnMethod tells the event handler which sync step raised the event.
			return new PublishConfigurationEventArgs<T>
			{
				ConfigurationObject = this.ReadInstanceFromCached(configObject),
				ReturnMethod = parentMethod
			};
		}

		public void AbortSyncLoopJob()
		{
			// Calls Abort(10000) on the sync loop job if there is one, then clears the field, so a
			// second call does nothing.
			if (this.c71d0ff9856e504c2e1aa04e068af5ea8 != null)
			{
				this.c71d0ff9856e504c2e1aa04e068af5ea8.Abort(10000);
			}
			this.c71d0ff9856e504c2e1aa04e068af5ea8 = null;
		}
	}
}
