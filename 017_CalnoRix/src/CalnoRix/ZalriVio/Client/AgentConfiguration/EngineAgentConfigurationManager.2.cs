/*
 * Keeps a last-modified timestamp for each agent configuration type as engine components report
 * changes, and answers agent requests for those timestamps and for the configurations themselves.
 * Init subscribes four handlers, and each one finds the provider for its type in
 * ConfigurationModules, passes it the new model if it is an engine provider, and then records the
 * model's LastModified in LatestUpdateModule.UpdatesDictionary. GetConfigurationLatestUpdate
 * reports those timestamps only for types the agent's version supports. GetLatestConfiguration
 * then returns folder-specific configuration for each type the agent asks for.
 */
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using ZalriVio.ConfigurationModels.Models.ProcessReduction;
using ZalriVio.ConfigurationModels.Models.ServicesMonitoring;
using ZalriVio.Common.Enums;
using log4net;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Events;
using CalnoRix.ZalriVio.Client.MonitorComponents.ProcessReduction;
using CalnoRix.ZalriVio.Client.MonitorComponents.ServicesMonitoring;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.AgentConfiguration
{
    public class EngineAgentConfigurationManager : BaseAgentConfigurationManager, IEngineAgentConfigurationManager
    {
        private readonly paConsoleEngine _consoleEngine;

        /// <summary>
        /// The providers go to the base class and the engine is only stored here; no events are
        /// wired until Init runs.
        /// </summary>
        public EngineAgentConfigurationManager(IEnumerable<ICommonAgentConfigurationProvider> configurations, paConsoleEngine consoleEngine) : base(configurations)
        {
            Log.Debug($"EngineAgentConfigurationManager constructor");
            _consoleEngine = consoleEngine;
        }

        /// <summary>
        /// Runs before the first instance is built, so Log is set by the time the constructor's
        /// debug call uses it.
        /// </summary>
        static EngineAgentConfigurationManager()
        {
            Log = LogManager.GetLogger("MonitorAgentConfigurationManager");
        }

        /// <summary>
        /// Call once: a second call subscribes every handler again, so each update would be applied
        /// and recorded twice.
        /// </summary>
        public void Init()
        {
            _consoleEngine.ProcessReductionConfiguration.ObjectUpdated += OnProcessReductionConfigurationUpdated;

            _consoleEngine.ServicesMonitoringConfiguration.ObjectUpdated += OnServicesMonitoringConfigurationObjectUpdated;

            _consoleEngine.AgentSettingsComponent.OutboundConnectionSettingsUpdated += OnOutboundConnectionSettingsUpdated;

            _consoleEngine.AgentSettingsComponent.ChromiumDataCollectionSettingsUpdated += OnChromiumDataCollectionSettingsUpdated;
        }




        /// <summary>
        /// Example: with agentVersion 5.2 and providers supporting 5.0 and 6.0, only the 5.0
        /// provider's type is considered.
        /// </summary>
        public AgentConfigurationLatestUpdateModule GetConfigurationLatestUpdate(Version agentVersion)
        {
            AgentConfigurationType[] typesToSend = GetSupportedTypes(agentVersion);

            AgentConfigurationLatestUpdateModule configurationLatestUpdateModule = new AgentConfigurationLatestUpdateModule();

            foreach (var type in typesToSend)
            {
                // Types that have never received an update have no entry and are left out rather
                // than reported as zero.
                if (LatestUpdateModule.UpdatesDictionary.TryGetValue(type, out var ticks))
                    configurationLatestUpdateModule.UpdatesDictionary[type] = ticks;
            }

            return configurationLatestUpdateModule;
        }



        /// <summary>
        /// Only the keys of toUpdate are used and their tick values are ignored; a null or empty
        /// request returns an empty list.
        /// </summary>
        public List<AgentConfigurationUpdateModule> GetLatestConfiguration(string folderId, AgentConfigurationLatestUpdateModule toUpdate)
        {
            List<AgentConfigurationUpdateModule> updatesInfo = new List<AgentConfigurationUpdateModule>();
            
            if (toUpdate == null || !toUpdate.UpdatesDictionary.Any()) 
                return updatesInfo;

            foreach (var updateDictionaryItem in toUpdate.UpdatesDictionary)
            {
                // Types whose provider is not an engine provider are skipped without any entry in
                // the result.
                if (ConfigurationModules[updateDictionaryItem.Key] is IEngineAgentConfigurationProvider currentProvider)
                {
                    // A provider that throws is logged and left out, so the other requested types
                    // are still returned.
                    try
                    {
                        AgentConfigurationUpdateModule configurationInfo = currentProvider.GetAgentConfigurationByFolderId(folderId);
                        updatesInfo.Add(configurationInfo);
                    }
                    catch (Exception exception)
                    {
                        Log.Error(exception);
                    }
                }
            }

            return updatesInfo;
        }



        /// <summary>
        /// If EngineUpdateConfigurationFromRevision throws, the timestamp is not advanced and the
        /// exception reaches the code that raised the event.
        /// </summary>
        private void OnChromiumDataCollectionSettingsUpdated(object sender, ChromiumDataCollectionSettingsUpdatedEventArgs e)
        {
            if (ConfigurationModules.TryGetValue(AgentConfigurationType.ChromiumDataCollection, out var agentConfigurationProvider))
            {
                if (agentConfigurationProvider is IEngineAgentConfigurationProvider engineProvider)
                {
                    engineProvider.EngineUpdateConfigurationFromRevision(e.ChromiumDataCollectionAgentConfigurationModel);
                    // The timestamp is written only after the provider has taken the model, so a
                    // reported time always matches content the provider holds.
                    LatestUpdateModule.UpdatesDictionary[AgentConfigurationType.ChromiumDataCollection] = e.ChromiumDataCollectionAgentConfigurationModel.LastModified;
                }
            }
        }

        /// <summary>
        /// Same pattern as the Chromium handler, for outbound connection settings.
        /// </summary>
        private void OnOutboundConnectionSettingsUpdated(object sender, OutboundConnectionSettingsUpdatedEventArgs e)
        {
            if (ConfigurationModules.TryGetValue(AgentConfigurationType.OutboundConnection, out var agentConfigurationProvider))
            {
                if (agentConfigurationProvider is IEngineAgentConfigurationProvider engineProvider)
                {
                    engineProvider.EngineUpdateConfigurationFromRevision(e.OutboundConnectionAgentConfigurationModel);
                    LatestUpdateModule.UpdatesDictionary[AgentConfigurationType.OutboundConnection] = e.OutboundConnectionAgentConfigurationModel.LastModified;
                }
            }
        }

        /// <summary>
        /// Same pattern, using the updated services monitoring object carried by the event.
        /// </summary>
        private void OnServicesMonitoringConfigurationObjectUpdated(object sender, ObjectUpdatedEventArgs<ServicesConfigurationModel> e)
        {
            if (ConfigurationModules.TryGetValue(AgentConfigurationType.ServicesMonitoring, out var agentConfigurationProvider))
            {
                if (agentConfigurationProvider is IEngineAgentConfigurationProvider engineProvider)
                {
                    engineProvider.EngineUpdateConfigurationFromRevision(e.NewObject);
                    LatestUpdateModule.UpdatesDictionary[AgentConfigurationType.ServicesMonitoring] = e.NewObject.LastModified;
                }
            }
        }

        /// <summary>
        /// Same pattern, using the updated process reduction object carried by the event.
        /// </summary>
        private void OnProcessReductionConfigurationUpdated(object sender, ObjectUpdatedEventArgs<ProcessReductionModel> e)
        {
            if (ConfigurationModules.TryGetValue(AgentConfigurationType.ProcessReduction, out var agentConfigurationProvider))
            {
                if (agentConfigurationProvider is IEngineAgentConfigurationProvider engineProvider)
                {
                    engineProvider.EngineUpdateConfigurationFromRevision(e.NewObject);
                    LatestUpdateModule.UpdatesDictionary[AgentConfigurationType.ProcessReduction] = e.NewObject.LastModified;
                }
            }
        }

        /// <summary>
        /// Uses System.Version ordering, so a provider needing 4.1 matches an agent at 4.1.2,
        /// because an undefined build number sorts below 2.
        /// </summary>
        private AgentConfigurationType[] GetSupportedTypes(Version version)
        {
            return ConfigurationModules.Values.OfType<IEngineAgentConfigurationProvider>().Where(c => c.SupportedVersion <= version).Select(p => p.AgentConfigurationType).ToArray();
        }
    }
}
