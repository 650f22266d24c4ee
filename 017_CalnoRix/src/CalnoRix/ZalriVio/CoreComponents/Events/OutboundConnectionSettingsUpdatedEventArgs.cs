/*
 * Event payload carrying an updated outbound-connection configuration model; construction fails on
 * null, so the exposed property is never null.
 */
using System;
using CalnoRix.ZalriVio.CoreComponents.AgentConfigurationModels;

namespace CalnoRix.ZalriVio.CoreComponents.Events
{
    public class OutboundConnectionSettingsUpdatedEventArgs : EventArgs
    {
        private readonly OutboundConnectionAgentConfigurationModel _outboundConnectionAgentConfigurationModel;

        public OutboundConnectionSettingsUpdatedEventArgs(
            OutboundConnectionAgentConfigurationModel outboundConnectionAgentConfigurationModel)
        {
            // Throwing at construction keeps the null check in one place instead of in every
            // subscriber to this event.
            _outboundConnectionAgentConfigurationModel =
                outboundConnectionAgentConfigurationModel ??
                throw new ArgumentNullException(nameof(outboundConnectionAgentConfigurationModel));
        }

        public OutboundConnectionAgentConfigurationModel OutboundConnectionAgentConfigurationModel =>
            _outboundConnectionAgentConfigurationModel;
    }
}
