/*
 * Carries the monitored event log descriptors that were added and removed in an agent's event log
 * settings change to event subscribers, together with a flag for custom event log changes.
 */
using System;
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;

namespace CalnoRix.ZalriVio.Client
{
    public class AgentEventLogSettingsChangedEventArgs : EventArgs
    {
        public AgentEventLogSettingsChangedEventArgs()
        {
            NewEventLogs = new List<MonitoredEventLogDescriptorModel>();
            DeletedEventLogs = new List<MonitoredEventLogDescriptorModel>();
        }

        public AgentEventLogSettingsChangedEventArgs(List<MonitoredEventLogDescriptorModel> added,
            List<MonitoredEventLogDescriptorModel> removed,
            bool hasCustomEventLogChanges)
        {
            // A null list is replaced with an empty one, as in the parameterless constructor, so
            // handlers can enumerate NewEventLogs and DeletedEventLogs without null checks.
            NewEventLogs = added ?? new List<MonitoredEventLogDescriptorModel>();
            DeletedEventLogs = removed ?? new List<MonitoredEventLogDescriptorModel>();
            HasCustomEventLogChanges = hasCustomEventLogChanges;
        }

        public bool HasCustomEventLogChanges { get; set; }
        public List<MonitoredEventLogDescriptorModel> NewEventLogs { get; private set; }
        public List<MonitoredEventLogDescriptorModel> DeletedEventLogs { get; private set; }
    }
}
