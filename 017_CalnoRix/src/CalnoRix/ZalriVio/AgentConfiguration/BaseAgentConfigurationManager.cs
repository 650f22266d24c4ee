using System.Collections.Generic;
using log4net;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.AgentConfiguration
{
    /// <summary>
    /// The configuration providers by kind, and the latest update time of each kind.
    /// </summary>
    public abstract class BaseAgentConfigurationManager
    {
        protected static ILog Log = LogManager.GetLogger(typeof(BaseAgentConfigurationManager));

        protected BaseAgentConfigurationManager(IEnumerable<ICommonAgentConfigurationProvider> configurations)
        {
            ConfigurationModules = new Dictionary<AgentConfigurationType, ICommonAgentConfigurationProvider>();
            LatestUpdateModule = new AgentConfigurationLatestUpdateModule();
            foreach (var provider in configurations)
            {
                ConfigurationModules[provider.AgentConfigurationType] = provider;
                LatestUpdateModule.UpdatesDictionary[provider.AgentConfigurationType] = provider.LastModified;
            }
        }

        public Dictionary<AgentConfigurationType, ICommonAgentConfigurationProvider> ConfigurationModules { get; }

        public AgentConfigurationLatestUpdateModule LatestUpdateModule { get; }
    }
}
