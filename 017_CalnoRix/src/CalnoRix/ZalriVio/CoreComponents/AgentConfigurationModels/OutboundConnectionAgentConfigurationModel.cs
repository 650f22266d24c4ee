/*
 * Immutable agent configuration model that carries whether outbound connections are enabled, plus
 * the last-modified value passed at construction, and reports itself as the OutboundConnection
 * configuration type.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.AgentSettings;

namespace CalnoRix.ZalriVio.CoreComponents.AgentConfigurationModels
{
    public class OutboundConnectionAgentConfigurationModel : BaseDynamicAgentConfigurationModel
    {

        private readonly bool _isOutboundEnabled;

        public OutboundConnectionAgentConfigurationModel(long lastModified,bool isOutboundEnabled)
        {
            LastModified = lastModified;
            // Set only here; the class offers no way to change the flag after construction.
            _isOutboundEnabled = isOutboundEnabled;
        }
        public bool IsOutboundEnabled
        {
            get
            {
                return _isOutboundEnabled;
            }
        }

        public override AgentConfigurationType Type => AgentConfigurationType.OutboundConnection;
    }
}
