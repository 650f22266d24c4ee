using Calnorix.ZalriVio.Master.Client;
using ZalriVio.UserManagement.Contracts;
using ZalriVio.Configuration.Common.Client;
using ZalriVio.ConfigurationModels.ConsoleUI;
using ZalriVio.ConfigurationModels.MasterServer;
using ZalriVio.Configuration.Contracts;
using Polly;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.Configuration;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.BranchInvolvement;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Rules;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Services;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Services.Connectivity;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Services.LayoutProvider;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Services.ModelCreation;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Services.RecordProvider;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Services.Rules;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Services.UsersConf;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Monitoring;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Splunk;
using CalnoRix.ZalriVio.Client.Stats;
using CalnoRix.ZalriVio.Client.SyslogClients;
using CalnoRix.ZalriVio.Client.Throttling;
using CalnoRix.ZalriVio.Client.Updates;
using CalnoRix.ZalriVio.Client.WorkItems;
using CalnoRix.ZalriVio.Common.Data;
using CalnoRix.ZalriVio.Common.DataPrimitives.Models;
using CalnoRix.ZalriVio.Common.InformationSourceContract;
using CalnoRix.ZalriVio.Common.Interfaces;
using CalnoRix.ZalriVio.Communication;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Communication.Zmq;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Instructions.Clients;
using CalnoRix.ZalriVio.Logging;
using CalnoRix.ZalriVio.TelemetryCollector;
using static CalnoRix.Extentions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using static CalnoRix.ZalriVio.Client.AgentsManagement.AgentPropsRecord;
using paClient.Core;
using paCommon.Core.MVC.Configurable;
using Castle.Windsor;
using paCommon.Core.Windsor;
using paCommon.Core.Tasks;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    /// <summary>
    /// handles information sources,
    /// at this point this is a very primitive program that does not know how to handle information sources in a fully async manner,
    /// it only allows a certain amount of extensions to connect at one time, if extension has a problem with connecting it will cause
    /// all following extensions to suffer after it.
    /// As such what should be done is to modify this to be fully async, since most likely the frozen connections are those who
    /// frozen in the handshake phase, as they could not obtain a snaphsot.
    /// We do not let them connect to us, and then later on reject them but prevent others from connecting to us while handling the snapshot
    /// </summary>
    public partial class InformationSourceManager : RepetitiveJob, IInformationSourceManager
    {
        /// <summary>
        /// Runs a single folder-tree sync started from the console for one extension; a failure
        /// during the sync is logged and not rethrown.
        /// </summary>
        private async Task manualFolderTreeSyncJob(IInformationSource informationSource, string connectionId)
        {
            // The configuration is read fresh on every call, so recent edits take effect without a
            // restart.
            FolderTreeConfig folderTreeConfig = new JSONSettingsConfigurationService(this._paConsoleEngine).ReadConfiguration();
            IEnumerable<FolderTreeExtensionConfig> folderTreeExtensionConfigs = folderTreeConfig.ExtensionConfigs;
            Func<FolderTreeExtensionConfig, bool> predicate = (FolderTreeExtensionConfig X) => X.ExtensionConfigId == informationSource.Configuration.ExtensionId;
            // Single throws when no config, or more than one, matches the extension id; this
            // happens before the try, so that exception reaches the caller.
            FolderTreeExtensionConfig folderTreeExtensionConfig = folderTreeExtensionConfigs.Single(predicate);
            DefaultFolderTreeRuleHandlerFactory ruleHandlerFactory = new DefaultFolderTreeRuleHandlerFactory(this._paConsoleEngine.TreeItemUpdateDispatcher, this._paConsoleEngine.PublicConfiguration);
            FolderTreeBranchesProviderFactory branchesProviderFactory = new FolderTreeBranchesProviderFactory(folderTreeExtensionConfig);
            // Marked as console-triggered, and the connection id is passed through to the
            // executor.
            FolderTreeSyncExecutorFactory folderTreeSyncExecutorFactory = new FolderTreeSyncExecutorFactory(this._paConsoleEngine.GetProvider<IRecordsDB>(), this._paConsoleEngine, this.WP, ruleHandlerFactory, branchesProviderFactory, new DefaultRecordProviderFactory(), folderTreeExtensionConfig, TriggeredByEnum.Console, this._paConsoleEngine.GetProvider<ISiteMap>(), connectionId, new DefaultLayoutProviderServiceFactory());
            try
            {
                // Runs on the thread pool so a synchronous sync does not block the caller's
                // context.
                await Task.Run(() => folderTreeSyncExecutorFactory.CreateExecutor().ExecuteSync());
            }
            catch (Exception e)
            {
                string text = "Failed to run folder tree sync value for extension '" + folderTreeExtensionConfig.ExtensionName + "' (ID: " + folderTreeExtensionConfig.ExtensionObjectId + ").";
                // Logs with the extension's name and object id so the failing extension can be
                // identified.
                InformationSourceManager.I.Error("event_name=ManualFolderTreeSync description='" + text + "'", e);
            }
        }
    }
}
