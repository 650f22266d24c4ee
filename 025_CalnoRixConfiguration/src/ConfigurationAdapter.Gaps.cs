using System;
using System.Collections.Generic;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.Configuration
{
	public partial class ConfigurationAdapter<T>
	{
		// The bodies below are the ones the Repeat ConfigurationAdapter_1.cs holds under the name
		// CommitChangesOnMap; the parts built here call them by these names.

		/// <summary>
		/// Applies one update to the adapter's own map and returns the event that reports it.
		/// </summary>
		private ConfigurationElementUpdateEventArgs GetUniqueElementUpdateEventArgs(ConfigurationElementUpdate updateRequest, UpdatesInstanceCreator updateCreator)
		{
			return FindInstanceAndCreateEventArgs(Map, updateRequest, updateCreator, VersionNumber, Revision);
		}

		/// <summary>
		/// Puts a failed update's element back: an added element is looked up in the most recent
		/// map and removed from it, a removed or updated one is looked up in the local map and its
		/// changes are restored. True when the element was found; the update then holds it as its
		/// uncommitted data.
		/// </summary>
		private bool LoadUncommitedConfiguration(ConfigurationElementUpdate change, ConfigurationMap updatesSourceMap)
		{
			ConfigurationElementInfo configurationElementInfo = null;
			bool result = false;
			switch (change.UpdateType)
			{
				case UpdateRequestType.Add:
					configurationElementInfo = GetConfigationTelementInMap(updatesSourceMap, change);
					if (configurationElementInfo != null)
					{
						change.UncommitedDataInfo = configurationElementInfo;
						configurationElementInfo.Delete(change);
						result = true;
					}
					break;
				case UpdateRequestType.Remove:
				case UpdateRequestType.Update:
					configurationElementInfo = GetConfigationTelementInMap(Map, change);
					if (configurationElementInfo != null)
					{
						change.UncommitedDataInfo = configurationElementInfo;
						configurationElementInfo.RestoreChanges();
						result = true;
					}
					break;
			}
			return result;
		}

		/// <summary>
		/// Applies an update to a map: a removal deletes the element (skipped when an ancestor holds
		/// configuration already extracted at the given revision), an add or update goes to the
		/// element or its parent. When the parent is missing too, the missing ancestors are taken
		/// from the changes' most recent map and added first.
		/// </summary>
		private static ConfigurationElementUpdateEventArgs FindInstanceAndCreateEventArgs(ConfigurationMap map, ConfigurationElementUpdate updateRequest, UpdatesInstanceCreator updateCreator, long updatesSourceMapVersion, int? newRevision, ApplicationPendingChangesInfo changesInfo = null)
		{
			ConfigurationElementUpdateEventArgs result = null;
			ConfigurationElementInfo parentConfigurationElementInfo = GetConfigationTelementInMap(map, updateRequest);
			switch (updateRequest.UpdateType)
			{
				case UpdateRequestType.Remove:
					if (parentConfigurationElementInfo != null && (!newRevision.HasValue || !IsOkToRemoveField(parentConfigurationElementInfo, newRevision.Value)))
					{
						result = parentConfigurationElementInfo.Delete(updateRequest);
					}
					break;
				case UpdateRequestType.Update:
				case UpdateRequestType.Add:
				{
					if (parentConfigurationElementInfo == null)
					{
						parentConfigurationElementInfo = map.FindParentElement(updateRequest.ElementPath);
					}
					if (parentConfigurationElementInfo != null)
					{
						result = parentConfigurationElementInfo.AddOrUpdate(updateRequest, updatesSourceMapVersion, updateCreator);
						break;
					}
					if (changesInfo == null)
					{
						break;
					}
					Stack<ConfigurationElementInfo> stack = new Stack<ConfigurationElementInfo>();
					for (ConfigurationElementInfo configurationElementInfo = changesInfo.MostRecentMap.FindElementByPath(updateRequest.ElementPath); parentConfigurationElementInfo == null && configurationElementInfo != null; configurationElementInfo = configurationElementInfo.ParentElement)
					{
						parentConfigurationElementInfo = map.FindElementByPath(configurationElementInfo.Path);
						if (parentConfigurationElementInfo != null)
						{
							break;
						}
						stack.Push(configurationElementInfo);
					}
					if (parentConfigurationElementInfo != null && stack.Count > 0)
					{
						if (stack.Count == 1)
						{
							throw new Exception("Failed to find suitable configuration element to update.");
						}
						ElementsUpdateCollection elementsUpdateCollection = new ElementsUpdateCollection();
						while (stack.Count > 1)
						{
							ConfigurationElementInfo configurationElementInfo2 = stack.Pop();
							ConfigurationElementUpdate configurationElementUpdate = changesInfo.CreateChangeRequest(UpdateRequestType.Add, configurationElementInfo2);
							if (!configurationElementInfo2.IsCollection)
							{
								configurationElementUpdate.Element = configurationElementInfo2.Element;
							}
							elementsUpdateCollection.Add(configurationElementUpdate);
						}
						foreach (ConfigurationElementUpdate item in elementsUpdateCollection)
						{
							FindInstanceAndCreateEventArgs(map, item, updateCreator, 0L, newRevision);
						}
						return FindInstanceAndCreateEventArgs(map, updateRequest, updateCreator, updatesSourceMapVersion, newRevision, changesInfo);
					}
					break;
				}
			}
			return result;
		}

		private static bool IsOkToRemoveField(ConfigurationElementInfo fieldToRemove, int newRevision)
		{
			while (fieldToRemove != null)
			{
				if (fieldToRemove.PropertyAttribute is ConfigElementAttribute configElementAttribute && configElementAttribute.HoldsUpgradedConfiguration && newRevision >= configElementAttribute.ExtractedRevision)
				{
					return true;
				}
				fieldToRemove = fieldToRemove.ParentElement;
			}
			return false;
		}

		/// <summary>
		/// A response update that carries uncommitted data may come back under a new path; both
		/// maps are re-pathed to it before the lookup.
		/// </summary>
		private static ConfigurationElementInfo GetConfigationTelementInMap(ConfigurationMap map, ConfigurationElementUpdate change)
		{
			if (change.UpdateSource == UpdateSource.Response && change.UncommitedDataInfo != null)
			{
				ConfigurationElementInfo uncommitedDataInfo = change.UncommitedDataInfo;
				if (string.Compare(uncommitedDataInfo.Path, change.ElementPath, ignoreCase: true) != 0)
				{
					string path = uncommitedDataInfo.Path;
					uncommitedDataInfo.Map.UpdateConfigurationElementPath(uncommitedDataInfo, change.ElementPath);
					ConfigurationElementInfo configurationElementInfo = map.FindElementByPath(path);
					if (configurationElementInfo != null)
					{
						map.UpdateConfigurationElementPath(configurationElementInfo, change.ElementPath);
					}
				}
			}
			return map.FindElementByPath(change.ElementPath);
		}

		/// <summary>
		/// True when the store the request names is not the one this adapter loaded from; an
		/// adapter that has no store yet, or a request without one, counts as unchanged.
		/// </summary>
		private bool IsStoreChanged(ConfigurationRequest request)
		{
			if (string.IsNullOrEmpty(StoreId) || string.IsNullOrEmpty(request.StoreId))
			{
				return false;
			}
			return string.Compare(request.StoreId, StoreId, true) != 0;
		}

		/// <summary>
		/// The instance takes the revision the store reports (0 carries none).
		/// </summary>
		private void VerifyRevision(int revision)
		{
			UpdateLocalRevision(revision);
		}

		private void VerifyRevision(ConfigurationVersionDescriptor version)
		{
			VerifyRevision(version.Revision);
		}

		/// <summary>
		/// The store was just reached, so the sync loop's next run is put a full interval away, as
		/// a new interval puts it.
		/// </summary>
		private void UpdateKeepAlive()
		{
			lock (SyncRoot)
			{
				if (_syncLoopJob != null)
				{
					_syncLoopJob.StartIn(TimeSpan.FromMilliseconds(_syncLoopInterval)).RepeatExecution(TimeSpan.FromMilliseconds(_syncLoopInterval));
				}
			}
		}

		/// <summary>
		/// The adapter takes the version of the store's latest copy.
		/// </summary>
		private void syncChanged(ConfigurationLatestVersionResponse latest)
		{
			if (latest.ConfigurationObject != null)
			{
				UpdateVersionDescriptor(latest.ConfigurationObject);
			}
		}

		/// <summary>
		/// A commit changes the instance, so the cache no longer matches it (SaveCache writes only
		/// then).
		/// </summary>
		private void ReferenceInstance()
		{
			_isDirty = true;
		}

		/// <summary>
		/// An unloaded configuration keeps no pending operations, as a load starts without them.
		/// </summary>
		private void EndUnload()
		{
			ResetOperations();
		}

		/// <summary>
		/// Asks the listeners before a check-in is sent; true unless one cancels.
		/// </summary>
		private bool FireConfigurationAuditingRequest(ConfigurationCheckInRequest request)
		{
			CommitingChangesEventArgs args = new CommitingChangesEventArgs(request, null);
			CommitingChanges?.Invoke(this, args);
			return !args.Cancel;
		}

		/// <summary>
		/// Reports the sent updates the store committed, unless the listeners refused the check-in.
		/// </summary>
		private void FireCommitedConfigurationEvents(ConfigurationCheckInRequest request, ConfigurationCheckInResponse response, bool canApply)
		{
			if (canApply)
			{
				FireResponseUpdates(response, UpdateSource.Response);
			}
		}

		/// <summary>
		/// Reports the updates other clients made that came back with a check-in.
		/// </summary>
		private void FireExternalUpdateEvents(ConfigurationCheckInResponse response)
		{
			FireResponseUpdates(response, UpdateSource.ExternalUpdate);
		}

		private void FireResponseUpdates(ConfigurationCheckInResponse response, UpdateSource source)
		{
			ElementsUpdateCollection updates = new ElementsUpdateCollection();
			foreach (ConfigurationElementUpdate update in response.ElementUpdates ?? new ElementsUpdateCollection())
			{
				if (update.UpdateSource == source && (source != UpdateSource.Response || update.Status == UpdateStatus.Success))
				{
					updates.Add(update);
				}
			}
			if (updates.Count > 0)
			{
				OnUpdateStatusChange(updates);
			}
		}

		private bool InstanceNull(ConfigurationVersionDescriptor version)
		{
			return _instance == null;
		}

		/// <summary>
		/// When the application has no configuration yet, the listeners hear that an instance is
		/// about to be created from the given one.
		/// </summary>
		private void FillCreateEventArgs(ConfigurationVersionDescriptor version, ConfigurationVersionDescriptor configuration, bool isConfigurationNull)
		{
			if (!isConfigurationNull)
			{
				return;
			}
			CreateInstanceEventArgs<T> args = new CreateInstanceEventArgs<T>
			{
				InstanceName = (version ?? configuration).InstanceName,
				ConfigurationObject = configuration as ConfigurationBaseObject
			};
			CreatingInstance?.Invoke(this, args);
		}

		/// <summary>
		/// The updates were applied to the instance through the map; the local copy takes their
		/// version.
		/// </summary>
		private void CreateLocalInstance(ConfigurationUpdate updates)
		{
			UpdateVersionDescriptor(updates);
		}

		/// <summary>
		/// The first upgraded revision: every model is set to upgrade.
		/// </summary>
		private void ConfigureEnvironmentInUpgradeMode()
		{
			foreach (IGeneralConfigurationController controller in _allControllers)
			{
				controller.SetUpgrade();
			}
		}

		/// <summary>
		/// Revisions still waiting for confirmation belong to the replaced store.
		/// </summary>
		private void OnServerStoreIdChange()
		{
			ResetRevisionQueue();
		}

		/// <summary>
		/// Takes over the loaded object's own values that the version descriptor does not carry.
		/// </summary>
		private void SetProperty(object owner, ConfigurationBaseObject configuration, bool loading)
		{
			ValidationString = configuration.ValidationString;
			LastSecuredConnection = configuration.LastSecuredConnection;
		}
	}
}
