using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Configuration.Security;

namespace CalnoRix.Configuration
{
	/// <summary>
	/// Finds what changed between two states of a configuration: the elements of MostRecentMap
	/// against those of a reference map, matched by path. What the newer state adds, changes or
	/// drops becomes an update request. While recovering from offline, the updates the store made
	/// after the local copy was taken (elements whose version is newer than the local object's)
	/// are kept apart as external updates instead.
	/// </summary>
	public class ApplicationPendingChangesInfo
	{
		public enum CompareChangesMethod
		{
			/// <summary>
			/// Elements are compared by type, attributes by value.
			/// </summary>
			ByElementsValues,

			/// <summary>
			/// Only attributes, the value members, are compared.
			/// </summary>
			ValueTypes
		}

		private readonly ConfigurationBaseObject _localObject;

		public ApplicationPendingChangesInfo()
		{
			UpdateRequests = new ElementsUpdateCollection();
			ExternalUpdates = new ElementsUpdateCollection();
		}

		public ApplicationPendingChangesInfo(ConfigurationBaseObject localObject) : this()
		{
			_localObject = localObject;
		}

		public ConfigurationMap MostRecentMap { get; set; }

		public ConfigurationMap LocalInstanceMap { get; set; }

		public IDataRenderProvider DataRenderer { get; set; }

		/// <summary>
		/// The updates come from outside this client, and are marked so.
		/// </summary>
		public bool IsExternalChanges { get; set; }

		public object State { get; set; }

		public AsyncOptions AsyncOptions { get; set; }

		public ElementsUpdateCollection UpdateRequests { get; private set; }

		public ElementsUpdateCollection ExternalUpdates { get; private set; }

		/// <summary>
		/// Adds the updates of another change set to this one.
		/// </summary>
		public void Merge(ApplicationPendingChangesInfo other)
		{
			foreach (ConfigurationElementUpdate update in other.UpdateRequests)
			{
				UpdateRequests.Add(update);
			}
			foreach (ConfigurationElementUpdate update in other.ExternalUpdates)
			{
				ExternalUpdates.Add(update);
			}
		}

		public bool IsEmpty
		{
			get { return UpdateRequests.Count == 0; }
		}

		public void FillChanges(Dictionary<string, ConfigurationElementInfo> referenceItems, CompareChangesMethod method, SyncType syncType)
		{
			if (syncType == SyncType.None || MostRecentMap == null)
			{
				return;
			}

			Dictionary<string, ConfigurationElementInfo> recentItems = MostRecentMap.GetItems();
			bool recovering = syncType == SyncType.RecoverFromOffline && _localObject != null;

			foreach (KeyValuePair<string, ConfigurationElementInfo> pair in recentItems)
			{
				if (!IsCompared(pair.Value, method))
				{
					continue;
				}
				ConfigurationElementInfo reference;
				if (!referenceItems.TryGetValue(pair.Key, out reference))
				{
					Add(UpdateRequests, pair.Value, UpdateRequestType.Add);
				}
				else if (syncType != SyncType.AddOnly && !pair.Value.Element.IsEqual(reference.Element, DataRenderer))
				{
					if (recovering && IsNewerThanLocalCopy(reference))
					{
						Add(ExternalUpdates, reference, UpdateRequestType.Update);
					}
					else
					{
						Add(UpdateRequests, pair.Value, UpdateRequestType.Update);
					}
				}
			}

			if (syncType == SyncType.AddOnly)
			{
				return;
			}

			foreach (KeyValuePair<string, ConfigurationElementInfo> pair in referenceItems.Where(p => !recentItems.ContainsKey(p.Key)))
			{
				// A dropped element is removed in either mode: applying a remove deletes only what it names.
				if (pair.Value.Element == null)
				{
					continue;
				}
				if (recovering && IsNewerThanLocalCopy(pair.Value))
				{
					Add(ExternalUpdates, pair.Value, UpdateRequestType.Add);
				}
				else
				{
					Add(UpdateRequests, pair.Value, UpdateRequestType.Remove);
				}
			}
		}

		public ElementsUpdateCollection GetUpdatesByCategory(string category)
		{
			ElementsUpdateCollection result = new ElementsUpdateCollection();
			foreach (ConfigurationElementUpdate update in UpdateRequests)
			{
				ConfigurationElementInfo info = update.TryGetElementMapItem();
				if (info != null && string.Equals(info.Category, category, StringComparison.OrdinalIgnoreCase))
				{
					result.Add(update);
				}
			}
			return result;
		}

		private static bool IsCompared(ConfigurationElementInfo info, CompareChangesMethod method)
		{
			return info.Element != null && (method == CompareChangesMethod.ByElementsValues || info.IsAttribute);
		}

		private bool IsNewerThanLocalCopy(ConfigurationElementInfo info)
		{
			return info.Element.Version > _localObject.VersionNumber;
		}

		private void Add(ElementsUpdateCollection target, ConfigurationElementInfo info, UpdateRequestType updateType)
		{
			ConfigurationElementUpdate update = CreateChangeRequest(updateType, info);
			update.UpdateSource = IsExternalChanges || target == ExternalUpdates ? UpdateSource.ExternalUpdate : UpdateSource.None;
			target.Add(update);
		}

		/// <summary>
		/// The change request of one element: its element, path, identity and map data.
		/// </summary>
		public ConfigurationElementUpdate CreateChangeRequest(UpdateRequestType updateType, ConfigurationElementInfo info)
		{
			ConfigurationElementUpdate update = new ConfigurationElementUpdate();
			update.Element = info.Element;
			update.ElementPath = info.Path;
			update.UpdateType = updateType;
			update.UpdateSource = IsExternalChanges ? UpdateSource.ExternalUpdate : UpdateSource.None;
			update.RequestElementHash = info.BackwardCompatibilityHash;
			Guid id;
			if (Guid.TryParse(info.ElementID, out id))
			{
				update.RequestElementGuid = id;
			}
			update.PopulateMapInfo(info);
			return update;
		}
	}
}
