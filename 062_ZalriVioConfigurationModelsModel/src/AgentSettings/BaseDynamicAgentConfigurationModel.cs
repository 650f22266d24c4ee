/*
 * Abstract base: each subclass reports its AgentConfigurationType and carries a settable
 * LastModified value.
 */
using Newtonsoft.Json;
using ZalriVio.Common.Enums;
namespace ZalriVio.ConfigurationModels.Models.AgentSettings
{
    public abstract class BaseDynamicAgentConfigurationModel
    {
        public abstract AgentConfigurationType Type { get; }

        public long LastModified { get; set; }
    }
}
