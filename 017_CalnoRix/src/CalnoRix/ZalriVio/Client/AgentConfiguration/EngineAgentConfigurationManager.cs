/*
 * Forwards configuration revisions raised by the console engine to the matching registered
 * providers, and answers agents asking what changed and what to fetch. Init attaches four event
 * handlers. Each handler looks up the provider for its configuration type, hands it the new model
 * only if it is an IEngineAgentConfigurationProvider, and then stores the model's LastModified in
 * the shared LatestUpdateModule. GetConfigurationLatestUpdate reads those timestamps back,
 * filtered by agent version, and GetLatestConfiguration asks providers for folder-specific
 * configuration for the types an agent requests. Updates raised before Init runs are not recorded.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using ZalriVio.ConfigurationModels.Models.ProcessReduction;
using ZalriVio.ConfigurationModels.Models.ServicesMonitoring;
using log4net;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Events;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.AgentConfiguration
{
    public class EngineAgentConfigurationManager : BaseAgentConfigurationManager, IEngineAgentConfigurationManager
    {
        protected static readonly ILog Log = LogManager.GetLogger("MonitorAgentConfigurationManager");

        private readonly paConsoleEngine _consoleEngine;


        public EngineAgentConfigurationManager(IEnumerable<ICommonAgentConfigurationProvider> configurations, paConsoleEngine consoleEngine) : base(configurations)
        {
            Log.Debug($"EngineAgentConfigurationManager constructor");
            this._consoleEngine = consoleEngine;
        }

        /// <summary>
        /// Each call attaches a further copy of every handler, so calling it twice makes each
        /// revision be applied twice.
        /// </summary>
        public void Init()
        {
            _consoleEngine.ProcessReductionConfiguration.ObjectUpdated += new System.EventHandler<CalnoRix.ZalriVio.CoreComponents.ObjectUpdatedEventArgs<global::ZalriVio.ConfigurationModels.Models.ProcessReduction.ProcessReductionModel>>((sender, config) =>
            {
                ICommonAgentConfigurationProvider module;
                if (ConfigurationModules.TryGetValue(AgentConfigurationType.ProcessReduction, out module) &&
                    module is IEngineAgentConfigurationProvider engineModule)
                {
                    // The provider applies the revision first. If it throws, the exception leaves
                    // the handler before the timestamp below is written, so the stored time is not
                    // advanced for a revision the provider did not take.
                    engineModule.EngineUpdateConfigurationFromRevision(config.NewObject);
                    // The earlier timestamp for this type is overwritten rather than compared, so
                    // the last event raised wins even if it carries an older LastModified.
                    LatestUpdateModule.UpdatesDictionary[AgentConfigurationType.ProcessReduction] = config.NewObject.LastModified;
                }
            });


            _consoleEngine.ServicesMonitoringConfiguration.ObjectUpdated += new System.EventHandler<CalnoRix.ZalriVio.CoreComponents.ObjectUpdatedEventArgs<global::ZalriVio.ConfigurationModels.Models.ServicesMonitoring.ServicesConfigurationModel>>((sender, config) =>
            {
                ICommonAgentConfigurationProvider module;
                if (ConfigurationModules.TryGetValue(AgentConfigurationType.ServicesMonitoring, out module) &&
                    module is IEngineAgentConfigurationProvider engineModule)
                {
                    engineModule.EngineUpdateConfigurationFromRevision(config.NewObject);
                    LatestUpdateModule.UpdatesDictionary[AgentConfigurationType.ServicesMonitoring] = config.NewObject.LastModified;
                }
            });

            _consoleEngine.AgentSettingsComponent.OutboundConnectionSettingsUpdated += new EventHandler<OutboundConnectionSettingsUpdatedEventArgs>((sender, config) =>
            {
                ICommonAgentConfigurationProvider module;
                if (ConfigurationModules.TryGetValue(AgentConfigurationType.OutboundConnection, out module) &&
                    module is IEngineAgentConfigurationProvider engineModule)
                {
                    engineModule.EngineUpdateConfigurationFromRevision(config.OutboundConnectionAgentConfigurationModel);
                    LatestUpdateModule.UpdatesDictionary[AgentConfigurationType.OutboundConnection] = config.OutboundConnectionAgentConfigurationModel.LastModified;
                }
            });

            _consoleEngine.AgentSettingsComponent.ChromiumDataCollectionSettingsUpdated += new EventHandler<ChromiumDataCollectionSettingsUpdatedEventArgs>((sender, config) =>
            {
                ICommonAgentConfigurationProvider module;
                if (ConfigurationModules.TryGetValue(AgentConfigurationType.ChromiumMonitoring, out module) &&
                    module is IEngineAgentConfigurationProvider engineModule)
                {
                    engineModule.EngineUpdateConfigurationFromRevision(config.ChromiumDataCollectionAgentConfigurationModel);
                    LatestUpdateModule.UpdatesDictionary[AgentConfigurationType.ChromiumMonitoring] = config.ChromiumDataCollectionAgentConfigurationModel.LastModified;
                }
            });
        }

        /// <summary>
        /// Builds a fresh module holding only the stored timestamps for types whose provider
        /// supports agentVersion. A supported type with no recorded update is left out rather than
        /// given a default value.
        /// </summary>
        public AgentConfigurationLatestUpdateModule GetConfigurationLatestUpdate(Version agentVersion)
        {
            AgentConfigurationLatestUpdateModule agentConfigurationLatestUpdate = new AgentConfigurationLatestUpdateModule();
            foreach (AgentConfigurationType configurationType in GetSupportedModuleIds(agentVersion))
            {
                if (LatestUpdateModule.UpdatesDictionary.TryGetValue(configurationType, out long updateValue))
                    agentConfigurationLatestUpdate.UpdatesDictionary[configurationType] = updateValue;
            }

            return agentConfigurationLatestUpdate;
        }

        private AgentConfigurationType[] GetSupportedModuleIds(Version version)
        {
            return ConfigurationModules
                .Values
                .OfType<IEngineAgentConfigurationProvider>()
                .Where(module => module.SupportedVersion <= version)
                .Select(module => module.AgentConfigurationType)
                .ToArray();
        }

        public List<AgentConfigurationUpdateModule> GetLatestConfiguration(string folderId, AgentConfigurationLatestUpdateModule toUpdate)
        {
            var configurations = new List<AgentConfigurationUpdateModule>();

            if (toUpdate is null || !toUpdate.UpdatesDictionary.Any())
                return configurations;

            // Only the request's keys matter here; the timestamps it carries play no part in what
            // is returned.
            foreach (KeyValuePair<AgentConfigurationType, long> type in toUpdate.UpdatesDictionary)
            {
                if (ConfigurationModules[type.Key] is IEngineAgentConfigurationProvider module)
                {
                    try
                    {
                        // Each provider is queried on its own. One that throws is logged and
                        // skipped, so the result can hold fewer entries than the request has keys
                        // while the rest are still returned.
                        AgentConfigurationUpdateModule configurationUpdateModule = module.GetAgentConfigurationByFolderId(folderId);
                        configurations.Add(configurationUpdateModule);
                    }

                    catch (Exception e)
                    {
                        Log.Error(e);
                    }
                }
            }

            return configurations;
        }
    }
}
