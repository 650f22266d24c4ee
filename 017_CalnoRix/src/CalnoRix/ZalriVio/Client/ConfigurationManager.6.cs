/*
 * Handles configuration events and load steps for the client: reacting to revision changes,
 * resolving unique-constraint conflicts, pushing agent and event-log settings, converting the
 * public configuration and loading the common configuration. Revision 5 is a recurring threshold.
 * Below it, the sync loop is restarted after a revision reload and the common configuration goes
 * through a connect-and-load job. At or above it, the sync loop stays stopped after a reload and
 * the common configuration is given default values after its cached data loads.
 */
using System;
using System.Threading.Tasks;

using ZalriVio.ConfigurationModels.Models.MonitorClients;

using CalnoRix.Configuration;
using CalnoRix.Configuration.Convertes;
using CalnoRix.Configuration.Events;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.Client
{
	public partial class ConfigurationManager : ICloudServicesConsumer, IPrivateConfiguration, ILocalNodeConfig , IConfigurationConnectionStatus
	{
		/// <summary>
		/// A target revision of 0 stops the handler right after logging. Otherwise the public
		/// configuration and its components move to the new revision only when configuration is
		/// already loaded, and clients are reactivated either way. The remaining reload steps run
		/// only when the public configuration is loaded.
		/// </summary>
		private async void RevisionChangedHandler(object sender, RevisionChangeEventArgs e)
		{
			ConfigurationManager.clientLogger.Info(string.Format("Silent reload from revision {0} to {1}", e.FromRevision, e.ToRevision));
			if (e.ToRevision == 0)
			{
				return;
			}
			if (this.zalriVioInstanceDescriptor != null)
			{
				this.zalriVioInstanceDescriptor.HasMetaData = true;
			}
			if (this.CoreConfigurationComponentManager.IsConfigurationLoaded)
			{
				this.publicConfigurationManager.ChangeRevision(e.ToRevision);
				this.CoreConfigurationComponentManager.ReactivateComponents(e.FromRevision, e.ToRevision);
			}
			this.ActivateCoreConfigurationClients(this.zalriVioInstanceDescriptor);
			if (!this.publicConfigurationManager.IsPublicConfigurationLoaded)
			{
				return;
			}
			// The sync loop is stopped before the downgrade check, so after a downgrade it stays
			// stopped and the application remains in offline mode.
			this.ConfigurationAdapter.AbortSyncLoopJob();
			if (e.IsRevisionDowngrade)
			{
				ConfigurationManager.clientLogger.Error("Revision downgrade is prohibited on the working environment. Application has been switched to the permanent Offline Mode. Please restart the Console/Monitor.");
				this.ConfigurationAdapter.SwitchToOfflineMode(false);
				return;
			}
			// Cached data is taken only from legacy-capable components whose MinSupportedRevision
			// is at most the old revision. With FromRevision 3, a component with minimum 2 is
			// included and one with minimum 4 is not.
			CacheConfigurationData data = ((ICoreBaseConfigurationComponentManager<IConfigurationComponent, IConfigurationComponentWithLegacyModeSupport>)this.CoreConfigurationComponentManager).LoadCacheData(
				(IConfigurationComponent p) => p is IConfigurationComponentWithLegacyModeSupport legacyComponent && legacyComponent.MinSupportedRevision <= e.FromRevision);
			await this.CoreConfigurationComponentManager.Load(this.SyncLoopTimeSpan, data);
			if (e.ToRevision < 5)
			{
				this.ConfigurationAdapter.StartSyncLoopJob();
			}
		}

		/// <summary>
		/// For each known restriction, every conflicting item except the oldest is altered, so the
		/// oldest keeps its name, place and registration. Restriction names not listed here leave
		/// all items untouched.
		/// </summary>
		private async void UniqueConflictHandler(object sender, UniqueConflictEventArgs e)
		{
			switch (e.RestrictionName)
			{
				case "FolderItem":
					foreach (ConfigurationConflictItem conflictItem in e.ConflictItems)
					{
						if (object.ReferenceEquals(conflictItem, e.OldestItem))
						{
							continue;
						}
						cuTreeItem treeItem = conflictItem.ConfigurationObject as cuTreeItem;
						if (treeItem.eType == TreeItemType.Folder)
						{
							// Only folders are renamed: "Reports" becomes "Reports (<new guid>)",
							// which makes the names distinct. Other tree items keep their names.
							treeItem.sName = string.Format("{0} ({1})", treeItem.sName, Guid.NewGuid().ToString());
						}
					}
					break;
				case "SingleMachine":
				case "ObjectKey":
					foreach (ConfigurationConflictItem conflictItem in e.ConflictItems)
					{
						if (!object.ReferenceEquals(conflictItem, e.OldestItem))
						{
							this.RemoveItemFromFolderTree(conflictItem.ConfigurationObject as cuTreeItem, conflictItem.ElementInfo);
						}
					}
					break;
				case "SingleMonitor":
					foreach (ConfigurationConflictItem conflictItem in e.ConflictItems)
					{
						if (object.ReferenceEquals(conflictItem, e.OldestItem))
						{
							continue;
						}
						dorveTiaClientConfig monitorClientConfig = conflictItem.ConfigurationObject as dorveTiaClientConfig;
						// A client known to the monitor clients component is deleted through it.
						// Otherwise only its metadata entry is cleared. Deletions are awaited one
						// at a time.
						MonitorClientModel monitorClient = this.consoleEngine.MonitorClientsComponent.GetMonitorClient(monitorClientConfig.ClientId);
						if (monitorClient != null)
						{
							await this.consoleEngine.MonitorClientsComponent.DeleteMonitorClient(monitorClient.ClientId, false);
						}
						else
						{
							conflictItem.ElementInfo.ClearOnlyFromMetaData();
						}
					}
					break;
			}
		}

		/// <summary>
		/// Settings are applied in sequence, each awaited before the next. The event-log step is
		/// skipped when no controller provider is available.
		/// </summary>
		private async Task UpdateAppLoadTimeTracingConfig()
		{
			IAgentConnectionProvider agentConnectionProvider = this.consoleEngine.GetProvider<IAgentConnectionProvider>();
			await agentConnectionProvider.ApplyNewAppLoadTimeConfig(this.GetAppLoadTimeConfig());
			await agentConnectionProvider.ApplyNewAgentConfiguration(this.AgentEventLogSettingsComponent.Object);
			await agentConnectionProvider.ApplyNewSessionBranchSettings(this.GetBranchMappingModel());
			EventLogFilter eventLogFilter = this.consoleEngine.ConfigurationManager.PrivateConfig.EventLogFilter;
			this.consoleEngine.GetProvider<IEventLogController>()?.ApplySettings(eventLogFilter);
		}

		private async Task ConvertPublicConfiguration()
		{
			// This flag is set by any converter that ran, even if a later one throws. Because the
			// catch does not rethrow, the changes made so far are still committed.
			bool converted = false;
			try
			{
				if (!this.IsCloudConfigured)
				{
					// This exception is caught just below and only logged, so with no cloud
					// configuration nothing is converted or committed.
					throw new Exception("The configuration object was not loaded.");
				}
				await this.LoadTrackingStateAsync();
				// Converters run in list order, and each CanConvert check sees the configuration
				// as earlier converters left it.
				foreach (ConfigurationVersionConverter converter in this.versionConverters)
				{
					if (converter.CanConvert(this.CurrentPublicConfiguration))
					{
						ConfigurationManager.clientLogger.InfoFormat("Converting public configuration. Converter task: {0}", converter.GetDescription());
						converter.ConvertPublicConfiguration();
						converted = true;
					}
				}
			}
			catch (Exception ex)
			{
				ConfigurationManager.clientLogger.Error("Error while converting public configuration", ex);
			}
			if (converted)
			{
				this.ConfigurationAdapter.BeginCommitChanges(this.CurrentPublicConfiguration, CommitChangesDialogOptions.Show, AsyncOptions.Asynchronous);
			}
		}

		private async Task LoadCommonConfiguration(CommonConfigurationInstanceDescriptor commonConfigurationInstanceDescriptor)
		{
			try
			{
				ConfigurationManager.clientLogger.Info("Loading common configuration");
				this.commonConfigDescriptor = commonConfigurationInstanceDescriptor;
				this.commonConfigDescriptor.ConfigurationServiceChanged += this.OnConfigurationServiceStatusChanged;
				this.CoreCommonConfigurationComponentManager.Activate(commonConfigurationInstanceDescriptor);
				this.ActivateCoreCommonConfigurationClient(commonConfigurationInstanceDescriptor);
				// For older revisions the connect-and-load job is waited on synchronously before
				// the cached data is loaded.
				if (this.publicConfigurationManager.Revision < 5)
				{
					ConfigurationManager.WaitForJobAndThrow(this.CommonConfigurationAdapter.ConnectAndLoad(this.commonConfigDescriptor));
				}
				CacheConfigurationData data = ((ICoreBaseConfigurationComponentManager<ICommonConfigurationComponent, ICommonConfigurationComponentWithLegacyModeSupport>)this.CoreCommonConfigurationComponentManager).LoadCacheData();
				await this.CoreCommonConfigurationComponentManager.Load(this.SyncLoopTimeSpan, data).ConfigureAwait(false);
				if (this.publicConfigurationManager.Revision >= 5)
				{
					this.commonConfigurationManager.HandleConfigLoad(ConfigurationManager.CreateCommonConfigurationDefault());
				}
				ConfigurationManager.clientLogger.Info("Common configuration was loaded successfully");
			}
			catch (Exception ex)
			{
				ConfigurationManager.clientLogger.Error("Failed to load common configuration", ex);
				// Unlike conversion failures, load failures are rethrown to the caller after
				// logging.
				throw;
			}
		}
	}
}
