/*
 * Keeps AWS connection items in the organization tree in step with their models and reports when a
 * connection's settings change. GetItemModel and the UpdateTreeItemWithData overrides translate
 * between cuAwsConnectionTreeItem and AwsConnectionModel. The four-argument override also updates
 * the key chain reference and queues an ExtensionConnectionSettingsChangedEventArgs when
 * connection details or data collector settings differ. EnsureAwsConnectionConsistency works from
 * raw configuration updates instead, merging per connection GUID the changes found in the
 * AwsConnection and AWSConnectionVia categories. Events are queued on FoldersUpdateData only for
 * connections that RecordsComponent resolves to a paAwsConnection record.
 */
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.Computers;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.ComponentModel;
using CalnoRix.ZalriVio.Client.AppUsageTracking;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Gui;
using CalnoRix.ZalriVio.CoreComponents.OrganizationTreeControl;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client.OrganizationTreeAgents
{
	/// <summary>
	/// contains logic for keeping aws items in tree up to date
	/// </summary>
	internal class cuAwsConnectionAgent : cuTreeItemAgentBase<cuAwsConnectionTreeItem, AwsConnectionModel>
	{
		#region ctor.

		public cuAwsConnectionAgent(IComponentDependenciesProvider componentDependenciesProvider, IJsonSerializer jsonSerializer)
			: base(componentDependenciesProvider, jsonSerializer)
		{
			
		}

		#endregion

		public override IEnumerable<FolderItemType> SupportedFolderItemTypes
		{
			get
			{
				yield return FolderItemType.AwsConnection;
			}
		}

		/// <summary>
		/// Each AWS connection in the batch defines its presets against the same update object.
		/// </summary>
		public override void SetDefaultDefinitionsAndFilters(ConfigurationInstanceDescriptor configurationInstanceDescriptor, cuFolderTreeConfiguration organizationTreeConfiguration, BatchFolderUpdate updateObject)
		{
			foreach (var awsConnection in updateObject.AwsConnections)
			{
				awsConnection.DefinePresets(updateObject);
			}
		}

		public override void SetCollectionsForOldOrganizationTreeFormat(cuFolderTreeConfiguration organizationTreeConfiguration)
		{
			// Replaces a null AwsConnections collection with an empty one; an existing collection
			// is kept.
			organizationTreeConfiguration.AwsConnections = organizationTreeConfiguration.AwsConnections ?? new KeyedConfigurationCollection<cuAwsConnectionTreeItem>();
		}

		protected override KeyedConfigurationCollection<cuAwsConnectionTreeItem> GetCollectionForUpdate(cuFolderTreeConfiguration organizationTreeConfiguration)
		{
			return organizationTreeConfiguration.AwsConnections;
		}

		protected override void UpdateTreeItemWithData(cuAwsConnectionTreeItem treeItem, AwsConnectionModel model)
		{
			TreeItemModelConverter.UpdateTreeItem(treeItem, model);
		}

		protected override FolderItemModel GetItemModel(cuAwsConnectionTreeItem cuAwsConnectionTreeItem)
		{
			// Copies every connection field, including AccessKey and KeyChainId, into the model;
			// ConnectVia and presets go through TreeItemModelConverter.
			return new AwsConnectionModel(
				cuAwsConnectionTreeItem.ParentGuid,
				cuAwsConnectionTreeItem.sName,
				cuAwsConnectionTreeItem.Description,
				cuAwsConnectionTreeItem.ObjectGuid,
				cuAwsConnectionTreeItem.ExcludeFromMonitor,
				cuAwsConnectionTreeItem.SiteId,
				cuAwsConnectionTreeItem.Weight,
				cuAwsConnectionTreeItem.PreferredWeight,
				TreeItemModelConverter.GetPresets(cuAwsConnectionTreeItem),
				cuAwsConnectionTreeItem.OverridePresets,
				cuAwsConnectionTreeItem.FolderType,
				cuAwsConnectionTreeItem.RegionDisplayName,
				cuAwsConnectionTreeItem.ServiceUrl,
				cuAwsConnectionTreeItem.AccessKey,
				cuAwsConnectionTreeItem.RegionIndex,
				cuAwsConnectionTreeItem.AccountName,
				cuAwsConnectionTreeItem.RunActionUserID,
				cuAwsConnectionTreeItem.LastChangeSet,
				TreeItemModelConverter.ToModel(cuAwsConnectionTreeItem.ConnectVia),
				cuAwsConnectionTreeItem.KeyChainId,
				cuAwsConnectionTreeItem.AwsConnectionType
			);
		}

        protected override void AssignValuesToAddedItem(cuAwsConnectionTreeItem newTreeItem, FoldersUpdateData sender)
        {
            base.AssignValuesToAddedItem(newTreeItem, sender);

            AddKeyChainReference(newTreeItem);
        }

        protected override void UpdateTreeItemWithData(cuAwsConnectionTreeItem treeItem, AwsConnectionModel entity, FoldersUpdateData foldersUpdateData, bool isResponse)
		{
			base.UpdateTreeItemWithData(treeItem, entity, foldersUpdateData, isResponse);
            // Receives both the item's KeyChainId and the model's KeyChainId, together with the
            // model.
            UpdateKeyChainReference(treeItem.KeyChainId, entity.KeyChainId, entity);

			// Any difference in region, service URL, access key, region index, account name or
			// run-action user counts as a connection detail change; other field changes alone do
			// not.
			var connectionDetailsChanged = entity.RegionDisplayName != treeItem.RegionDisplayName
				|| entity.ServiceUrl != treeItem.ServiceUrl
				|| entity.AccessKey != treeItem.AccessKey
				|| entity.RegionIndex != treeItem.RegionIndex
				|| entity.AccountName != treeItem.AccountName
				|| entity.RunActionUserId != treeItem.RunActionUserID;
			// Via settings are compared separately, between the item's ConnectVia and the model's
			// DataCollectors.
			var viaSettingsChanged = ConnectViaComparer.HasChanged(treeItem.ConnectVia, entity.DataCollectors);

			// With neither kind of change, no event is queued.
			if (!connectionDetailsChanged && !viaSettingsChanged)
			{
				return;
			}

			var connectionFromRecordsComponent = RecordsComponent.FindRecordByGuid(entity.ObjectGuid) as paAwsConnection;

			// A connection with no record, or whose record is not a paAwsConnection, gets no
			// event.
			if (connectionFromRecordsComponent == null)
			{
				return;
			}

			// The event carries both flags, so a listener can tell a detail change from a via
			// change, plus the caller's IsResponse.
			var connectionSettingsChangedEventArgs = new ExtensionConnectionSettingsChangedEventArgs
			{
				ConnectionDetailsChanged = connectionDetailsChanged,
				ViaSettinsChanged = viaSettingsChanged,
				ExtensionConnection = connectionFromRecordsComponent,
				IsResponse = isResponse
			};

			foldersUpdateData.AddExtensionConnectionChange(connectionSettingsChangedEventArgs);
		}

		public override void EnsureAwsConnectionConsistency(ConfigurationUpdateEventsArgs updateData, FoldersUpdateData foldersUpdateData)
		{
			// Holds at most one event per connection GUID, so a connection changed in both
			// categories yields a single event.
			var extensionConnectionSettingsChangedEventArgsByGuid = new Dictionary<string, ExtensionConnectionSettingsChangedEventArgs>();

			// Get updates from the configuration data
			foreach (var cu in updateData.GetCategoryUpdates("AwsConnection"))
			{
				// Only Update requests count here; other request types are ignored, as are
				// connections added earlier in this same folder update.
				if (cu.UpdateType == UpdateRequestType.Update)
				{
					var treeItem = cu.ElementObject as cuAwsConnectionTreeItem;
					if (treeItem != null && !foldersUpdateData.IsJustAdded(treeItem.ObjectGuid))
					{
						// Add the extension connection to the collection
						extensionConnectionSettingsChangedEventArgsByGuid[treeItem.ObjectGuid] = new ExtensionConnectionSettingsChangedEventArgs
						{
							ConnectionDetailsChanged = true,
							IsResponse = cu.IsResponse
						};
					}
				}
			}

			// Via updates are mapped back to their connection; a connection with only a via change
			// gets a fresh event with ConnectionDetailsChanged left unset.
			foreach (var cu in updateData.GetCategoryUpdates("AWSConnectionVia"))
			{
				var awsConnectionTreeItem = cuAwsConnectionTreeItem.GetTreeItemFromViaUpdate(cu);
				if (awsConnectionTreeItem != null && !foldersUpdateData.IsJustAdded(awsConnectionTreeItem.ObjectGuid))
				{
					if (!extensionConnectionSettingsChangedEventArgsByGuid.TryGetValue(awsConnectionTreeItem.ObjectGuid, out var evData))
					{
						evData = new ExtensionConnectionSettingsChangedEventArgs();
						extensionConnectionSettingsChangedEventArgsByGuid[awsConnectionTreeItem.ObjectGuid] = evData;
					}

					evData.ViaSettinsChanged = true;
					// Each via update overwrites IsResponse. A detail update with IsResponse false
					// followed by a via update with IsResponse true gives one event with both
					// flags set and IsResponse true.
					evData.IsResponse = cu.IsResponse;
				}
			}

			// Add extension connection events to the foldersUpdateData
			foreach (var connectionChangedEventArgs in extensionConnectionSettingsChangedEventArgsByGuid)
			{
				// Events whose GUID does not resolve to a paAwsConnection record are dropped; for
				// the rest, the record is attached before queuing.
				if (RecordsComponent.FindRecordByGuid(connectionChangedEventArgs.Key) is paAwsConnection extensionConnection)
				{
					connectionChangedEventArgs.Value.ExtensionConnection = extensionConnection;
					foldersUpdateData.AddExtensionConnectionChange(connectionChangedEventArgs.Value);
				}
			}
		}
	}
}
