/*
 * Agent configuration carrying a last-modified value and whether outbound connection is enabled,
 * reported as type OutboundConnection; IsOutboundEnabled cannot change after construction.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.AgentSettings;

namespace CalnoRix.ZalriVio.CoreComponents.AgentConfigurationModels
{
    public class OutboundConnectionAgentConfigurationModel : BaseDynamicAgentConfigurationModel
    {
        public OutboundConnectionAgentConfigurationModel(long lastModified, bool isOutboundEnabled)
        {
            LastModified = lastModified;
            IsOutboundEnabled = isOutboundEnabled;
        }

        public bool IsOutboundEnabled { get; }

        public override AgentConfigurationType Type => AgentConfigurationType.OutboundConnection;
    }
}
