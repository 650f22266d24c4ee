/*
 * Part of ConfigurationManager that answers configuration queries by reading from consoleEngine,
 * CurrentPublicConfiguration, PrivateConfig and the component objects it holds, and falls back to
 * zero, null, Empty or Default values when a part is absent. It also raises the SMTP-change
 * notification, refreshes the available services of both descriptors when asked, and ignores the
 * other session notifications. A mock path reads registry switches into fields and can build a
 * list of fake computer tree items whose GUIDs are built from a fixed seed, so repeated calls give
 * the same identities. RegisterConfigurationStats wires a stats model whose values are read live
 * from this instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using AgentConfiguration;
using AppLoadTimeTracing;
using ZalriVio.Auditing;
using ZalriVio.Common;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.AlertsCondition;
using ZalriVio.ConfigurationModels.Models.BranchMapping;
using ZalriVio.ConfigurationModels.Models.CentralizedAuditing;
using ZalriVio.ConfigurationModels.Models.DataExport;
using ZalriVio.ConfigurationModels.Models.DataProviders;
using ZalriVio.ConfigurationModels.Models.Events;
using ZalriVio.ConfigurationModels.Models.FolderTreeCustomFields;
using ZalriVio.ConfigurationModels.Models.MetricsProviders;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using ZalriVio.ConfigurationModels.Models.Notifications;
using ZalriVio.ConfigurationModels.Models.OpenTelemetry;
using ZalriVio.ConfigurationModels.Models.ProcessReduction;
using ZalriVio.ConfigurationModels.Models.ServicesMonitoring;
using ZalriVio.ConfigurationModels.Models.UploaderSettings;
using ZalriVio.PowerShell.Common;
using ZalriVio.Terminal.Common.DataContracts.To_Be_Deleted_Soon;
using ZalriVio.ServiceDiscovery.Common;
using Microsoft.Win32;
using Newtonsoft.Json;
using paClient.Core.AgentConfigurationUpdates;
using paClient.Core.ConfigurationCommon;
using paClient.Core.ConfigurationModels.Interfaces;
using paClient.Core.CoreComponents;
using paClient.Core.Engine;
using paClient.Core.ExecuteCommandFromText.cuDataHandler;
using paClient.Core.Interfaces.Infra;
using paClient.Core.UMAdapter;
using paClient.Resources.Strings;
using CalnoRix.ADWrapper;
using CalnoRix.Collections.AddRemove;
using CalnoRix.Collections.AddRemove.HashCodeKeyed;
using CalnoRix.ZalriVio.ADConnections;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.AgentConfiguration.Models;
using CalnoRix.ZalriVio.AgentConfiguration.ProcessReduction.ProcessReductionRules;
using CalnoRix.ZalriVio.Audit;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.CommonComponents.FSLogixVhdArchiver;
using CalnoRix.ZalriVio.Components.Common.Interface;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.ZalriVio.Configuration.Components.Common.AwsIntegration;
using CalnoRix.ZalriVio.Configuration.Components.Common.OAuthIntegration;
using CalnoRix.ZalriVio.Configuration.Components.ServiceDiscovery;
using CalnoRix.ZalriVio.Configuration.Models.DataExport;
using CalnoRix.ZalriVio.Configuration.Models.ServicesMonitoring;
using CalnoRix.ZalriVio.Configuration.VMProviders;
using CalnoRix.ZalriVio.CoreAdapter.Components;
using CalnoRix.ZalriVio.CoreAdapter.Components.Common;
using CalnoRix.ZalriVio.CoreAdapter.Components.Common.AlertsConditions;
using CalnoRix.ZalriVio.CoreAdapter.Components.Common.CustomDynamicColumns;
using CalnoRix.ZalriVio.CoreAdapter.Components.Common.DataProviders;
using CalnoRix.ZalriVio.CoreAdapter.Components.Common.EventHandling;
using CalnoRix.ZalriVio.CoreAdapter.Components.Common.Inventory;
using CalnoRix.ZalriVio.CoreAdapter.Components.Common.MetricsProviders;
using CalnoRix.ZalriVio.CoreAdapter.Components.Common.Notifications;
using CalnoRix.ZalriVio.CoreAdapter.Components.Common.OpenTelemetry;
using CalnoRix.ZalriVio.CoreAdapter.Components.Common.Security;
using CalnoRix.ZalriVio.CoreAdapter.Components.Infra;
using CalnoRix.ZalriVio.CoreAdapter.Components.Infra.Interface;
using CalnoRix.ZalriVio.CoreAdapter.Components.Interface;
using CalnoRix.ZalriVio.CoreAdapter.Components.Monitor;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.ZalriVio.Incidents.Clients;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.FolderTreeCommon.TableColumnConfigs;
using CalnoRix.ZalriVio.MasterServiceClient;
using CalnoRix.ZalriVio.ProductManagement;
using CalnoRix.ZalriVio.ProtoMessages;
using CalnoRix.ZalriVio.SharedCode;
using CalnoRix.ZalriVio.SharedCode.FolderTree;
using CalnoRix.ZalriVio.SharedCode.OpenTelemetry;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.ZalriVio.Technology;
using CalnoRix.ZalriVio.Terminal.Common.GA;
using CalnoRix.ZalriVio.Terminal.Common.ProtoMessages;
using CalnoRix.ZalriVio.Wrappers;
using CalnoRix.DS;
using CalnoRix.Impl;
using CalnoRix.Impl.Collections;
using CalnoRix.LocalFileID;
using CalnoRix.Messaging;
using CalnoRix.Messaging.DataBroadcast;
using CalnoRix.Messaging.Messages.Common;
using AgentConfiguration.ServicesMonitoring;
using Common.Security.Impl.Configuration.Facade;
using ZalriVio.Auditing.Infra;
using ZalriVio.ConfigurationModels.Base;
using ZalriVio.ConfigurationModels.HypervisorSettings;
using ZalriVio.ConfigurationModels.Models.CDRSettings;
using ZalriVio.ConfigurationModels.Services.Client;
using ZalriVio.ConfigurationModels.VectorSharedConfig;
using ZalriVio.Core.Swagger;
using cuCommon;
using paClient.Core.ConnectionPropertyResolvers;
using paClient.Core.CoreComponents.Security.Configuration.Facade;
using paDB.OfflineClient.API;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Events;
using CalnoRix.Configuration.Interfaces;
using CalnoRix.ZalriVio.Configuration.Components.ConfigurationServiceClient;
using CalnoRix.ZalriVio.Configuration.Lib;
using CalnoRix.ZalriVio.CoreComponents.Abstract;
using CalnoRix.ZalriVio.CoreAdapter.Components.Monitor.EnvironmentTypes;
using paClient.Core.SARA.ConfigurationExtensions;
using paClient.Core.Security;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.ZalriVio.Api.VectorSharedConfig.VectorNodeHeartbeat;
using ZalriVio.ConfigurationModels.AlertsCondition.V3;

namespace CalnoRix.ZalriVio.Client
{
    public partial class ConfigurationManager : IConfigurationConnectionStatus, ICloudServicesConsumer, IPrivateConfiguration, ILocalNodeConfig
    {
        /// <summary>
        /// Raises configurationCacheHandler with this instance and EventArgs.Empty; with no
        /// subscriber attached nothing happens.
        /// </summary>
        public void FireSMTPSettingsChanged()
        {
            if (configurationCacheHandler != null)
                configurationCacheHandler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Each descriptor is refreshed from the same session, and a descriptor that is null is
        /// skipped without affecting the other.
        /// </summary>
        public void UpdateAvailableServers(ZalriVioSession session)
        {
            zalriVioInstanceDescriptor?.RefreshAvailableServices(session);
            commonConfigDescriptor?.RefreshAvailableServices(session);
        }

        /// <summary>
        /// This and the next two session notifications do no work, so they have no effect on the
        /// configuration state.
        /// </summary>
        public void OnSessionInitialized(ZalriVioSession session)
        {
        }

        public void OnSessionCreated(ZalriVioSession session)
        {

        }

        public void OnSessionEnded(ZalriVioSession session)
        {

        }


        /// <summary>
        /// Reads the model straight from the engine's branch mapping component on each call, with
        /// no caching.
        /// </summary>
        private BranchMappingModel GetBranchMappingModel() { return consoleEngine.BranchMappingComponent.BranchMappingModel; }

        public UploaderSettingsModel GetUploaderSettings()
        {
            return UploaderSettingsComponent.Object;
        }

        /// <summary>
        /// The two fallbacks differ: no public configuration at all yields
        /// IncidentsConfiguration.Empty, while a configuration whose IncidentsConfiguration is null
        /// yields IncidentsConfiguration.Default.
        /// </summary>
        public IncidentsConfiguration GetIncidentsConfiguration()
        {
            PublicConfiguration config = CurrentPublicConfiguration;
            if (config == null)
                return IncidentsConfiguration.Empty;
            return config.IncidentsConfiguration ?? IncidentsConfiguration.Default;
        }

        /// <summary>
        /// True only when the engine's monitor client model holds at least one entry.
        /// </summary>
        public bool HasMonitors => MonitorsCount > 0;
        public int MonitorsCount => consoleEngine.MonitorClientsComponent.Model.Count;

        /// <summary>
        /// Evaluates to 0 when either the public configuration or its folder tree is missing.
        /// </summary>
        public int HypervisorsCount => CurrentPublicConfiguration?.FolderTree?.HypervisorsCount ?? 0;

        public int AnyCloudConnectionsCount
        {
            get
            {
                // Cloud connections count only when IsCloudConfigured is true and a folder tree
                // exists; otherwise the result is 0 even if the tree holds connections.
                if (!IsCloudConfigured || this.CurrentPublicConfiguration.FolderTree == null)
                {
                    return 0;
                }
                // Sums AWS and Azure connections, so 3 AWS plus 2 Azure gives 5.
                return
                    this.CurrentPublicConfiguration.FolderTree.AwsConnectionCount +
                    this.CurrentPublicConfiguration.FolderTree.AzureConnectionCount;
            }
        }

        /// <summary>
        /// Unlike AnyCloudConnectionsCount, this does not consult IsCloudConfigured and reports the
        /// folder tree's AWS count whenever the tree is present.
        /// </summary>
        public int AWSCloudConnectionsCount
        {
            get
            {
                return CurrentPublicConfiguration?.FolderTree?.AwsConnectionCount ?? 0;
            }
        }

        /// <summary>
        /// Plain pass-through to numberRuns with no range check on the value set.
        /// </summary>
        public int NumberRunsAA
        {
            get { return numberRuns; }
            set { numberRuns = value; }
        }

        public string GetKeyChainForConnection(string connectionId)
        {
            // Looks up the organisation's connection preferences by id; an id with no preferences
            // gives null rather than an exception.
            ConnectionPreferences prefs = this.PrivateConfig.OrgPrivateConfig.ConnectionPreferences.TryGetPreferences(connectionId);
            if (prefs == null)
                return null;
            return prefs.KeyChainId;
        }

        private void LoadMockSettingsFromRegistry()
        {
            try
            {
                // A missing key returns at once, leaving every mock field unchanged and skipping
                // the count check below.
                using (var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\CalnoRix\\ZalriVio"))
                {
                    if (key == null)
                        return;
                    // Missing values fall back to the given defaults: 0 converts to false for the
                    // flags, and consecutiveFailures becomes 1000 when its value is absent.
                    isCommitting = Convert.ToBoolean(key.GetValue("MockComputers", 0));
                    mockComputersCount = Convert.ToInt32(key.GetValue("MockComputersCount", 0));
                    isServiceOffline = Convert.ToBoolean(key.GetValue("mockFolders", 0));
                    consecutiveFailures = Convert.ToInt32(key.GetValue("mockNumComputersInFolders", 1000));
                }
            }
            catch
            {
            }

            // The MockComputers flag is only kept when a positive count goes with it; a count of 0
            // or less turns isCommitting back off.
            if (isCommitting && (mockComputersCount <= 0))
                isCommitting = false;

        }

        public IEnumerable<cuComputerTreeItem> GenerateComputers(int n, IEnumerable<string> optionalParents = null)
        {
            List<cuComputerTreeItem> items = new List<cuComputerTreeItem>();
            try
            {
                // The same seed is passed on every call, so a given n always yields the same GUIDs
                // and item i always gets the same ObjectGuid.
                string[] guids = GenerateGuids(n, 46898456465462);

                // Without parents every item hangs under the empty GUID; a supplied but empty
                // sequence makes the modulo below divide by zero on the first item, and the catch
                // then returns an empty list.
                string[] parents = optionalParents == null ? new string[] { Guid.Empty.ToString() } : optionalParents.ToArray();

                for (int i = 0; i < n; i++)
                {
                    // Parents are assigned round-robin: with 5 items and 2 parents, items 0, 2 and
                    // 4 go to parents[0] and items 1 and 3 to parents[1].
                    int iParent = i % parents.Length;

                    string domain = "calnorix.dom";
                    // The index is zero-padded to five digits, so item 7 is named
                    // mockComputer00007 with the FQDN mockComputer00007.calnorix.dom; indexes of
                    // 100000 and above are not padded.
                    string m_BaseComputerName = "mockComputer" + i.ToString().PadLeft(5, '0');
                    string m_StaticTestName = m_BaseComputerName + "." + domain;

                    // Every generated item carries the same deployment status, port, site, domain
                    // role and hardware attributes, including eight times MemorySize.GIGA of RAM;
                    // only name, FQDN, NetBios, ObjectGuid and ParentGuid vary.
                    cuComputerTreeItem item = new cuComputerTreeItem
                    {
                        eDeploymentStatus = MachineDeploymentStatus.Success,
                        sName = m_StaticTestName,
                        sFQDN = m_StaticTestName,
                        ObjectGuid = guids[i],
                        ParentGuid = parents[iParent],
                        DomainDnsName = domain,
                        iPort = 40705,
                        NetBios = m_BaseComputerName,
                        SiteId = "1827B8ED-1333-4798-AEC2-054F05EB1A98",
                        ComputerAttributes = new cuComputerAttributes
                        {
                            CPUCores = 2,
                            CPUCount = 2,
                            DomainRole = DomainRole.BackupDomainController,
                            HighestSessionCount = 2,
                            OSCaption = "Windows",
                            Manufacturer = "Foo",
                            TotalRAM = MemorySize.GIGA * 8
                        }
                    };
                    items.Add(item);
                }
            }
            catch
            {
            }
            return items;
        }

        /// <summary>
        /// Each GUID is built from 16 bytes: the first 8 are the seed and the last 8 are the index,
        /// both as produced by BitConverter, so GUIDs with one seed differ only in their second
        /// half.
        /// </summary>
        public string[] GenerateGuids(int n, long sid)
        {
            // n of 0 gives an empty array; a negative n makes the array allocation throw.
            string[] result = new string[n];
            byte[] prefix = BitConverter.GetBytes(sid);
            for (int i = 0; i < n; i++)
            {
                byte[] guidBytes = new byte[16];

                Array.Copy(prefix, 0, guidBytes, 0, 8);
                // The index is widened to long so it fills all 8 remaining bytes, keeping every
                // index from 0 to n minus 1 distinct.
                Array.Copy(BitConverter.GetBytes((long)i), 0, guidBytes, 8, 8);
                result[i] = new Guid(guidBytes).ToString();
            }
            return result;
        }


        private void RegisterConfigurationStats()
        {
            ModelBuilder<ServiceErrorStats> builder = new ModelBuilder<ServiceErrorStats>();
            // Every value except errors is read through a lambda over this instance, so the
            // numbers reflect the engine, revision, core-config access and site mode at the moment
            // the stat is read, not at registration.
            builder
                .Module("config")
                .AppendKeyValue("orgRegion", m => this
                    .consoleEngine.CurrentSession.OrganizationContext.OrgInfo.Region)
                .AppendKeyValue("orgRevision", m => this
                    .publicConfigurationManager.Revision)
                .AppendKeyValue("isCoreConfigAccessible", m => this
                    .CoreConfigurationComponentManager.IsCoreConfigurationAccessible)
                .AppendKeyValue("errors", m => m.Errors)
                .AppendKeyValue("independentSiteMode", m => this
                    .advancedSettingsComponent.Object.IsIndependentSiteMode);
            StatModel<ServiceErrorStats> model = builder.BuildStatModel();
            // When no controller exists, the model is never registered, but its state is still
            // kept in serviceErrorStats, so errors can be recorded without being reported.
            StatsController.GetController()?.AddStat(model);
            serviceErrorStats = model.State;
        }


        /// <summary>
        ///    Retrieves the process reduction configuration from the internal engine.
        /// </summary>
        /// <returns>The process reduction configuration.</returns>
        public ProcessReductionSettings GetProcessReductionConfig()
        {
            // A missing configuration component or object short-circuits the Map call and yields
            // ProcessReductionSettings.Default.
            return consoleEngine.ProcessReductionConfiguration?.Object?.Map()
                ?? ProcessReductionSettings.Default;
        }

        public ServicesConfigurationSettings GetServiceMonitoringConfig()
        {
            // Same fallback chain as the process reduction settings: a null component or object
            // yields ServicesConfigurationSettings.Default.
            return consoleEngine.ServicesMonitoringConfiguration?.Object?.Map()
                ?? ServicesConfigurationSettings.Default;
        }

        private bool HasPermissionForItem(cuTreeItem item)
        {
            // Only the item's ObjectGuid is checked against the security policies component.
            return consoleEngine.SecurityPoliciesComponent.HasPermissionEntriesForItem(item.ObjectGuid);
        }

        private bool IsSiteInScope(ADConnection ad)
        {
            // Scope is decided by the site map from the connection's SiteId together with whether
            // the engine runs as a monitor.
            return SiteMap.IsInScope(ad.SiteId, consoleEngine.IsMonitor);
        }
    }
}
