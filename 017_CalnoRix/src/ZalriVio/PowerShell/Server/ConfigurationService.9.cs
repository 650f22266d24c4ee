/*
 * Lists installed script actions for triggers, converts trigger filters between string and node
 * form, and checks that common script-action triggers point at installed script actions. It also
 * reads and changes the extension sync settings of Azure and XD site connections, lists and
 * removes Azure cloud connections, and tests whether a caller is targeted by a shared credential.
 * Reads come from consoleEngine's shared repository, public configuration and folder tree. Sync
 * changes go through treeItemUpdateDispatcher in a fixed order: start an update for the
 * connection, apply edits in a callback, then submit and block until the submit finishes.
 */
namespace ZalriVio.PowerShell.Server
{
    using ZalriVio.PowerShell.Common;
    using ZalriVio.PowerShell.Common.Contract;
    using ZalriVio.PowerShell.Common.Contract.ConfigurationService;
    using ZalriVio.PowerShell.Common.Contract.EucConnection;
    using ZalriVio.PowerShell.Common.Contract.EucConnection.Data;
    using ZalriVio.PowerShell.Common.Contract.KeyChain;
    using ZalriVio.PowerShell.Common.Contract.Triggers;
    using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
    using ZalriVio.PowerShell.Common.Interfaces;
    using ZalriVio.PowerShell.Configuration;
    using ZalriVio.PowerShell.Server.TriggerConditionParser;
    using global::ZalriVio.Common;
    using global::ZalriVio.ConfigurationModels;
    using global::ZalriVio.ConfigurationModels.Trigger.Condition;
    using ZalriVio.PowerShell.Common.TriggerFilterParser;

    using CalnoRix.Configuration;
    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.Client.EUC_Connections.Share;
    using CalnoRix.ZalriVio.Client.Folders.Interfaces;
    using CalnoRix.ZalriVio.Client.FolderTreeSync;
    using CalnoRix.ZalriVio.Client.FolderTreeSync.Impl;
    using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
    using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
    using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.SyncState;
    using CalnoRix.ZalriVio.Client.Incidents;
    using CalnoRix.ZalriVio.Client.Infra.AWS;
    using CalnoRix.ZalriVio.Client.Infra.Azure;
    using CalnoRix.ZalriVio.Client.Infra.Azure.Logic.Auth;
    using CalnoRix.ZalriVio.Client.Infra.Azure.Logic.Auth.Models;
    using CalnoRix.ZalriVio.Client.Infra.Azure.Logic.EventHub;
    using CalnoRix.ZalriVio.Client.Infra.Azure.Service;
    using CalnoRix.ZalriVio.Client.Infra.Client;
    using CalnoRix.ZalriVio.Client.Infra.Client.AzureVMSync;
    using CalnoRix.ZalriVio.Client.Infra.Client.VMSync.Azure.Auth;
    using CalnoRix.ZalriVio.Client.Infra.Client.VMSync.Azure.Auth.Models;
    using CalnoRix.ZalriVio.Client.Infra.OperatingSystem;
    using CalnoRix.ZalriVio.Client.Infra.vCenter;
    using CalnoRix.ZalriVio.Client.InformationSources;
    using CalnoRix.ZalriVio.Client.Ioc;
    using CalnoRix.ZalriVio.Client.Ioc.Interfaces;
    using CalnoRix.ZalriVio.Client.Licensing.Interfaces;
    using CalnoRix.ZalriVio.Client.Local.Store;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.Client.Records.AWS;
    using CalnoRix.ZalriVio.Client.Records.Azure;
    using CalnoRix.ZalriVio.Client.Records.EUC;
    using CalnoRix.ZalriVio.Client.Records.EUC.Settings;
    using CalnoRix.ZalriVio.Client.Records.EUC.Triggers;
    using CalnoRix.ZalriVio.Client.Records.vCenter;
    using CalnoRix.ZalriVio.Client.Schedules;
    using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
    using CalnoRix.ZalriVio.Client.ScriptBasedActions.Service;
    using CalnoRix.ZalriVio.Client.SecurityPolicy;
    using CalnoRix.ZalriVio.Client.Triggers;
    using CalnoRix.ZalriVio.Client.Triggers.Events;
    using CalnoRix.ZalriVio.Client.Triggers.Events.EventWithAction;
    using CalnoRix.ZalriVio.CoreComponents;
    using CalnoRix.ZalriVio.Incidents;
    using CalnoRix.ZalriVio.Incidents.Triggers;
    using CalnoRix.ZalriVio.MasterService;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Xml.Linq;
    using System.Diagnostics;
    using static CalnoRix.ZalriVio.Client.CalnorixDataProviderEngine;
    using System.Net.Http;
    using System.Security.Cryptography;
    using CalnoRix.Core.CalnoRix.Crypto.Utils;
    using System.Runtime.Caching;
    using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
    using CalnoRix.Core.CalnoRix.Crypto.KeyChain.Desktop;
    using ZalriVio.PowerShell.Server.Extensions;
    
    using log4net;
    using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
    using PrincipleContext = CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.PrincipleContext;
    using FolderTreeExtensionConfig = global::ZalriVio.PowerShell.Common.Contract.EucConnection.Data.FolderTreeExtensionConfig;

    public partial class ConfigurationService : SecuredBasePowerShellService<ZalriVio.PowerShell.Configuration.IConfigurationService>,
        ICloudConnectionService,
        IPowershellService,
        IEucConnectionService,
        IOrganizationSettingsService,
        ISitesService,
        ITriggerSchedulesService,
        ITriggerTemplatesService,
        IIncidentTriggerService,
        ISharedCredentialaService,
        IExportRuleService,
        ZalriVio.PowerShell.Configuration.IConfigurationService,
        IPermissionsService,
        IBuiltInSyncService,
        IAgentSettingsService,
        IGpuMonitoringService
    {
        #region Triggers


        /// <summary>
        /// Gets trigger scripts by a request.
        /// </summary>
        /// <param name="request">The request.</param>
        public GetTriggerScriptsResponse GetTriggerScripts(GetTriggerScriptsRequest request)
        {
            // The public configuration is loaded before the permission check and before the query;
            // the Select/Where chain stays lazy until ToList at the end, so the filters added by
            // the branches below are all applied in one pass.
            EnsurePublicConfigLoaded();
            CheckConfigureIncidentTriggersPermission();
            var installedVersions = this.consoleEngine.ZalriVioStore.SharedRepository.SBACollection.Values.Select(sba => sba.LatestInstalledVersion)
                .Where(sba => sba != null);

            // A null RecordType means no record-type filter; otherwise the value is cast to the
            // console display enum and only versions whose ShouldCheckForViolation accepts it are
            // kept.
            if(request.RecordType != null)
            {
                installedVersions = installedVersions.Where(m => m.ShouldCheckForViolation((SBAParamSpace.DisplayIn2Console)request.RecordType));
            }

            // Each entry takes the parent script action's guid and name plus the installed version
            // number, so a name filter is compared against the parent's name, which does not carry
            // a version.
            var sbaVersions = installedVersions.Select(el => new TriggerScript { Id = el.ParentSba.oGuid, Name = el.ParentSba.Name, Version = el.Version });

            // A null or empty name skips this filter; string == is an exact, case-sensitive
            // comparison, so "cancel script" will not match "Cancel Script".
            if (!string.IsNullOrEmpty(request.Name))
            {
                sbaVersions = sbaVersions.Where(el => el.Name==request.Name);
            }

            return new GetTriggerScriptsResponse()
            {
                Scripts = sbaVersions.ToList(),
            };
        }

        public ConvertCuTriggerFilterToObjectResponse ConvertCuTriggerFilterToObject(string filter, IncidentTriggerRecordType recordType)
        {
            CheckConfigureIncidentTriggersPermission();
            // The filter string is parsed once and materialized, so the same node list is used
            // both to build the XML and in the response.
            var filterNodes = TriggerFilterConverter.ToNodeDescriptors(filter).ToList();
            // IncidentDetails maps to the fixed table name "Events"; every other record type is
            // turned into an entity type, and the incidents entity collection supplies its table
            // name.
            var recordTypeName = recordType != IncidentTriggerRecordType.IncidentDetails
                ? IncidentsEntitiesCollection.Current.GetTableNameByEntityType(global::FolderTreeSync.TriggerMapper.ToEntityType(recordType))
                : "Events";
            var res = global::FolderTreeSync.TriggerFilterConverter2.BuildFilterXml(recordTypeName, filterNodes);
            return new ConvertCuTriggerFilterToObjectResponse()
            {
                FilterNodes = filterNodes,
            };
        }

        public ConvertCuTriggerFilterToStringResponse ConvertCuTriggerFilterToString(List<TriggerFilterNode> filterNodes)
        {
            // Does the reverse of ConvertCuTriggerFilterToObject, turning the node list back into
            // a filter string through the same converter.
            return new ConvertCuTriggerFilterToStringResponse()
            {
                Filter = TriggerFilterConverter.ToFilterString(filterNodes)
            };
        }

        private static void EnsureTriggerActionsInstalled(IncidentTriggerConfig item, paConsoleEngine consoleEngine)
        {
            // A null Actions dictionary or a null Values collection is treated as an empty list,
            // so such a trigger passes the check below.
            var actions = item.Actions?.Values?.ToList() ?? new List<TriggerAction>();

            // Non-common triggers and triggers that have no Script action pass with no checks;
            // once any Script action exists, the loop below checks every action's ActionID,
            // whatever its type.
            if (!item.IsCommon || actions.All(a => a.ActionType != TriggerActionType.Script))
            {
                return;
            }

            // kind of a common action
            foreach (var action in actions)
            {
                // An action with no ActionID property is skipped rather than rejected.
                if (!action.Properties.TryGetValue("ActionID", out var actionIdProperty))
                {
                    continue;
                }

                var actionId = actionIdProperty.Value; 
                // An empty ActionID is skipped the same way, so only a non-empty ID that cannot be
                // resolved can fail the trigger.
                if (string.IsNullOrEmpty(actionId))
                {
                    continue;
                }

                // An ID that is missing from the shared repository and a script action with no
                // installed version both raise the error, and the first such action ends the loop
                // by throwing.
                if (!consoleEngine.ZalriVioStore.SharedRepository.SBACollection.TryGetValue(actionId, out var sba) || sba.LatestInstalledVersion == null)
                {
                    var actionName = string.Empty;

                    // The out variable is reused to read ActionName; if that property is missing,
                    // the message below shows an empty name.
                    if (action.Properties.TryGetValue("ActionName", out actionIdProperty))
                    {
                        // For legacy trigger configuration, the name can include version.
                        // backward support.
                        actionName = TrimLastWord(actionIdProperty.Value);
                    }
                    string toApplyRuleText;
                    // The message always names the missing script action; when the console cannot
                    // download script actions, it adds a line about the permission that is needed.
                    if (SecurityPolicyFactory.Instance.CanBeDownloadByConsole())
                    {
                         toApplyRuleText =
                            $"To use this trigger, you need the following script action to be installed in your organization:\n{actionName}";

                    }
                    else
                    {
                        toApplyRuleText =
                           $"To use this trigger, you need the following script action to be installed in your organization:\n{actionName}\n" +
                           "To download and install this script you must have the Download and share Script Actions permission.";

                    }
                    throw new InvalidOperationException(toApplyRuleText);
                }
            }
        }

        /// <summary>
        /// Trace: "Cancel Script v2" gives LastIndexOf(' ') = 13, so Substring(0, 13) returns
        /// "Cancel Script". A name with no space, or whose only space is at index 0, comes back
        /// unchanged. The last word is dropped whether or not it is a version, so "Reset Password"
        /// becomes "Reset".
        /// </summary>
        private static string TrimLastWord(string actionName)
        {
            // sba name example: Cancel Script v2, where the version part is " v2".
            // We'll remove the version part.
            var nameWithVersion = actionName;
            if (string.IsNullOrEmpty(nameWithVersion))
            {
                return nameWithVersion;
            }

            var newName = nameWithVersion;
            var spaceIndex = nameWithVersion.LastIndexOf(' ');
            if (spaceIndex > 0)
            {
                if (spaceIndex < newName.Length)
                {
                    newName = nameWithVersion.Substring(0, spaceIndex);
                }
            }
            return newName;
        }
        #endregion

        #region EUC Sync
        /// <summary>
        /// Gets all current FolderTree extension sync configurations 
        /// </summary>
        /// <param name="objectGuid">If not null, tries to return only the configuration ot the specific connection.</param>
        /// <returns>The result</returns>
        public IEnumerable<FolderTreeExtensionConfig> GetEucSyncConfigs(string objectGuid)
        {
            // The sync configuration is read again on every call. The Where/Select below is
            // deferred, so matching and projection happen only when the caller enumerates the
            // result.
            var syncConfig = this.FolderTreeSyncConfigProvider.ReadConfiguration();

            // A null objectGuid returns every extension config; otherwise the guid is matched
            // ignoring case, so an unknown guid gives an empty sequence rather than an error.
            return syncConfig.ExtensionConfigs
                .Where(c => objectGuid == null || string.Equals(objectGuid, c.ObjectGuid, StringComparison.InvariantCultureIgnoreCase))
                .Select(extensionConfig => new FolderTreeExtensionConfig
                {
                    ObjectGuid = extensionConfig.ObjectGuid,
                    Enabled = extensionConfig.IsEnabled,
                    ExtensionType = extensionConfig.ExtensionType,
                    Interval = extensionConfig.Interval,
                    IncludeExistingComputers = extensionConfig.IncludeExistingComputers,
                    DeleteWhenNotAvailableMoreThan = extensionConfig.DeleteWhenNotAvailableMoreThan,
                });
        }

        /// <summary>
        /// Gets all current folder tree sync connections.
        /// </summary>
        /// <returns>The result.</returns>
        private IEnumerable<IExtensionSyncSettingsConfiguration> GetSyncableConnections()
        {
            // Only Azure connections and XD sites that implement
            // IExtensionSyncSettingsConfiguration are returned, because OfType drops other values.
            // The public configuration must already be loaded; SetEucSyncConfig checks this before
            // calling.
            var azureConnections = this.consoleEngine.PublicConfiguration.PublicConfig.FolderTree.AzureConnections.Values.OfType<IExtensionSyncSettingsConfiguration>();
            var xdSiteConnections = this.consoleEngine.PublicConfiguration.PublicConfig.FolderTree.XDSites.Values.OfType<IExtensionSyncSettingsConfiguration>();
            return azureConnections.Concat(xdSiteConnections);
        }

        /// <summary>
        /// Sets the extension sync config of a given cloud or EUC connection.
        /// </summary>
        /// <param name="request">The request.</param>
        public void SetEucSyncConfig(SetEucSyncConfigRequest request)
        {
            // Validation runs in this order: at least one field set, a valid interval, public
            // configuration loaded, connection found. Each failure throws a plain Exception before
            // any update is started.
            if (HasNoSyncChanges(request))
            {
                throw new Exception("No parameters are set to be changed.");
            }
            if (request.Interval.HasValue && !IsValidSyncInterval(request.Interval.Value))
            {
                throw new Exception("Interval value is not valid. If it's greater than 60 minutes it should be aligned to a 60-minutes step (e.g. 60, 120, etc.)." );
            }

            if (!this.consoleEngine.PublicConfiguration.IsPublicConfigurationLoaded)
            {
                throw new Exception("Public configuration is not loaded yet.");
            }
            // The ObjectGuid is matched ignoring case, and the first match wins.
            var connection = GetSyncableConnections()
                .FirstOrDefault(c=> String.Equals(c.ObjectGuid, request.ObjectGuid, StringComparison.InvariantCultureIgnoreCase));
            if (connection == null)
            {
                throw new Exception($"Connection with ID = '{request.ObjectGuid}' has not been found.");
            }
         
            // The callback sets only the fields present in the request, so fields left null keep
            // their current values. SubmitChanges is waited on synchronously, so the caller blocks
            // until the change has been submitted.
            var update = this.treeItemUpdateDispatcher.InitializeUpdate(connection);
            update.UpdateItem(connection as cuTreeItem, item =>
            {
                if (request.Enabled.HasValue)
                {
                    item.IsSyncEnabled = request.Enabled.Value;
                }

                if (request.Interval.HasValue)
                {
                    item.Interval = request.Interval.Value;
                }

                if (request.IncludeExistingComputers.HasValue)
                {
                    item.IncludeExistingComputers = request.IncludeExistingComputers.Value;
                }

                if (request.DeleteWhenNotAvailableMoreThan.HasValue)
                {
                    item.DeleteWhenNotAvailableMoreThan = request.DeleteWhenNotAvailableMoreThan.Value;
                }
            });
            this.treeItemUpdateDispatcher.SubmitChanges(update).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Determines whether that interval value is valid.
        /// </summary>
        /// <param name="interval">The interval</param>
        private bool IsValidSyncInterval(int interval)
        {
            // Examples: 45 is at most one hour, so it is valid; 90 gives 90 % 60 = 30, so it is
            // invalid; 120 gives 0, so it is valid. Zero and negative values are also at most one
            // hour, so they pass.
            var timeSpan = TimeSpan.FromMinutes(interval);
            if (timeSpan <= TimeSpan.FromHours(1))
            {
                return true;
            }
            return interval % TimeSpan.FromHours(1).TotalMinutes == 0;
        }

        /// <summary>
        /// Determines whether there are no properties to be updated.
        /// </summary>
        /// <param name="request">The request.</param>
        private bool HasNoSyncChanges(SetEucSyncConfigRequest request)
        {
            // Returns true only when all four nullable fields are null, meaning the request would
            // change nothing.
            return !request.Enabled.HasValue &&
                   !request.Interval.HasValue &&
                   !request.IncludeExistingComputers.HasValue &&
                   !request.DeleteWhenNotAvailableMoreThan.HasValue;
        }
        #endregion

        #region Cloud Connection

        /// <summary>
        /// Gets all current defined cloud connection configs.
        /// </summary>
        public IEnumerable<CloudConnection> GetCloudConnections()
        {
            try
            {
                // If CloudConnectionRoot is null, the method returns null, not an empty sequence.
                var cloudConnectionRoot = consoleEngine.FolderTree.CloudConnectionRoot;
                // Each child value is cast to paAzureConnection, and the Type is always reported
                // as Azure. Because Select is deferred, the casts run only when the caller
                // enumerates, which is outside this try/catch.
                return cloudConnectionRoot?.Children.Select(o =>
                {
                    var connection = (paAzureConnection)o.Value;
                    return new CloudConnection
                    {
                        Name = connection.sName,
                        Type = SubscriptionType.Azure,
                        Subscription = connection.AzureConfiguration.Subscription,
                        ServicePrinciple = connection.AzureConfiguration.Client
                    };
                });
            }
            catch (Exception ex)
            {
                log.Error("GetCloudConnections failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Remove a given cloud connection.
        /// </summary>
        public void RemoveCloudConnection(string subscription)
        {
            try
            {
                log.Debug($"RemoveCloudConnection Subscription={subscription}");
                // Permission is checked before any lookup. If the check fails, the catch logs the
                // error and rethrows it unchanged, like every other failure in this method.
                CheckPermissions("47F5C3C9-1F90-4A51-A23A-CFFAA0C518A1");
                log.Debug("RemoveCloudConnection - Check permission succeeded");
                // The subscription is matched ignoring case. A null root, or a connection whose
                // AzureConfiguration is null, gives no match and ends in the ArgumentException
                // below.
                paAzureConnection azureConn = consoleEngine.FolderTree.CloudConnectionRoot?.GetChildren()
                    .OfType<paAzureConnection>()
                    .FirstOrDefault(conn => string.Equals(conn.AzureConfiguration?.Subscription, subscription, StringComparison.OrdinalIgnoreCase));

                if (azureConn == null)
                {
                    throw new ArgumentException("Cannot find azure connection with Subscription: " + subscription);
                }

                log.Debug($"RemoveCloudConnection - Found connection to remove: oGuid={azureConn.oGuid} sName={azureConn.sName}");
                log.Debug($"RemoveCloudConnection - Disconnect connection oGuid={azureConn.oGuid} sName={azureConn.sName}");
                // The connection is disconnected from its information source before it is removed
                // from the folder tree. The removal is waited on synchronously, so the method
                // returns only after both steps are done.
                InformationSourceEngine.Disconnect(azureConn);
                log.Debug($"RemoveCloudConnection - Disconnected connection successfully oGuid={azureConn.oGuid} sName={azureConn.sName}");
                consoleEngine.FolderTree.Remove(new List<paRepositoryRecord> { azureConn }, TreeUpdateSource.ComputersView, true).GetAwaiter().GetResult();
                log.Debug($"RemoveCloudConnection - Removed from FolderTree successfully oGuid={azureConn.oGuid} sName={azureConn.sName}");
            }
            catch (Exception ex)
            {
                log.Error("RemoveCloudConnection failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Exclusion should be lifted from any scope that contains a shared credentil that's shared to the caller
        /// </summary>
        bool CallerHasKeyChainAccess(List<KeyChainItem> itemsInScope)
        {
            // Builds a principle context from the caller's UPN and email. The result is true if
            // any item in scope is a credential that targets that context; an empty list gives
            // false.
            var userEmail = GetCallerUserEmail();
            var userUpn = GetCallerUpn();
            var principleContext = PrincipleContext.FromUpnAndEmail(userUpn, userEmail);

            return itemsInScope.Any(_ => _.IsCredential && IsUserTarget(_, principleContext));
        }
     
        #endregion
    }
}
