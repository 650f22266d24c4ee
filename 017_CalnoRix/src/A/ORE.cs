/*
 * When the public configuration is loaded, stamps the current UTC time as LastSyncDateTime on
 * every XD site and Azure connection whose key matches one of the given extension configs. All of
 * these edits go into one batch from the dispatcher, and that batch is then submitted. The two
 * marking methods share that batch, so they must run after InitializeUpdate and before
 * SubmitChanges. When the configuration is not loaded, a warning naming the extensions is logged
 * and nothing is changed.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using System.Linq;
using System.Threading.Tasks;
using log4net;

namespace A
{
	internal class ORE : JRE
	{
		public ORE(ITreeItemUpdateDispatcher updateFolderSyncSettingsOfItemsImplem, IPublicConfiguration publicConfiguration)
		{
			this._updateDispatcher = updateFolderSyncSettingsOfItemsImplem;
			this._publicConfiguration = publicConfiguration;
		}

		/// <summary>
		/// Returns an already completed task when nothing can be updated, so callers can await
		/// either outcome the same way.
		/// </summary>
		public Task U(List<FolderTreeExtensionConfig> folderTreeExtensionConfigs)
		{
			Task task;
			if (!this._publicConfiguration.IsPublicConfigurationLoaded)
			{
				this.WarnConfigurationNotLoaded(folderTreeExtensionConfigs);
				// Task.FromResult gives a finished task with a null result, not a null task.
				task = Task.FromResult<object>(null);
			}
			else
			{
				BatchFolderUpdate batchFolderUpdate = this._updateDispatcher.InitializeUpdate();
				// Both passes add to the same batch, so one SubmitChanges covers XD sites and
				// Azure connections together.
				this.MarkXdSitesSynced(batchFolderUpdate, folderTreeExtensionConfigs);
				this.MarkAzureConnectionsSynced(batchFolderUpdate, folderTreeExtensionConfigs);
				task = this._updateDispatcher.SubmitChanges(batchFolderUpdate, false, null, false);
			}
			return task;
		}

		/// <summary>
		/// Each XD site entry is matched by its dictionary key; the timestamp is read inside the
		/// update delegate, so its value is taken when the dispatcher runs that delegate.
		/// </summary>
		private void MarkXdSitesSynced(BatchFolderUpdate batchFolderUpdate, List<FolderTreeExtensionConfig> extensionConfigs)
		{
			(from xdSiteConfig in this._publicConfiguration.PublicConfig.FolderTree.XDSites
			where this.IsConfiguredExtension(xdSiteConfig.Key, extensionConfigs)
			select xdSiteConfig.Value).ToList<cuXDSiteConnectionItem>().ForEach(delegate(cuXDSiteConnectionItem o)
			{
				batchFolderUpdate.UpdateItem<cuXDSiteConnectionItem>(o, delegate(cuXDSiteConnectionItem s)
				{
					s.FolderSyncSettings.LastSyncDateTime = new DateTime?(DateTime.UtcNow);
				});
			});
		}

		/// <summary>
		/// Same matching and stamping as for XD sites, applied to Azure connections.
		/// </summary>
		private void MarkAzureConnectionsSynced(BatchFolderUpdate batchFolderUpdate, List<FolderTreeExtensionConfig> extensionConfigs)
		{
			(from azureConnectionConfig in this._publicConfiguration.PublicConfig.FolderTree.AzureConnections
			where this.IsConfiguredExtension(azureConnectionConfig.Key, extensionConfigs)
			select azureConnectionConfig.Value).ToList<cuAzureConnectionTreeItem>().ForEach(delegate(cuAzureConnectionTreeItem o)
			{
				batchFolderUpdate.UpdateItem<cuAzureConnectionTreeItem>(o, delegate(cuAzureConnectionTreeItem s)
				{
					s.FolderSyncSettings.LastSyncDateTime = new DateTime?(DateTime.UtcNow);
				});
			});
		}

		/// <summary>
		/// Any returns false for an empty list, so an empty or unmatched config list marks no
		/// items.
		/// </summary>
		private bool IsConfiguredExtension(string objectId, List<FolderTreeExtensionConfig> extensionConfigs)
		{
			return extensionConfigs.Any((FolderTreeExtensionConfig c) => Utils.RecordNameEqualsToName(c.ExtensionObjectId, objectId));
		}

		private void WarnConfigurationNotLoaded(List<FolderTreeExtensionConfig> extensionConfigs)
		{
			// Each name is quoted and joined with comma and space, so names A and B become "A",
			// "B" in the message.
			string[] values = (from c in extensionConfigs
			select "\"" + c.ExtensionName + "\"").ToArray<string>();
			string text = string.Join(", ", values);
			string msg = "Public configuration has not been loaded yet. The \"LastSyncDateTime\" field for extensions: " + text + " will not be updated.";
			ORE.Log.Warn(msg);
		}

		/// <summary>
		/// Static logger shared by all instances under a fixed category name.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger("PublicConfigurationUpdateService");

		private readonly ITreeItemUpdateDispatcher _updateDispatcher;

		private readonly IPublicConfiguration _publicConfiguration;
	}
}
