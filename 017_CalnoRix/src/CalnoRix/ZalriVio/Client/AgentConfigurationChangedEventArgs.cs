/*
 * Event data for an agent configuration change: a flag for custom event log changes, plus lists of
 * the monitored event logs that were added and removed.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client
{
    public class AgentConfigurationChangedEventArgs : EventArgs
    {
        private bool _hasCustomEventLogChanges;
        private List<MonitoredEventLogDescriptor> _newEventLogs;
        private List<MonitoredEventLogDescriptor> _deletedEventLogs;

        public AgentConfigurationChangedEventArgs()
        {
            // Both lists start empty and their setters are private. Handlers can therefore
            // enumerate them without null checks, and anyone holding the args can still add or
            // remove items.
            NewEventLogs = new List<MonitoredEventLogDescriptor>();
            DeletedEventLogs = new List<MonitoredEventLogDescriptor>();
        }

        public bool HasCustomEventLogChanges
        {
            get
            {
                return _hasCustomEventLogChanges;
            }
            set
            {
                _hasCustomEventLogChanges = value;
            }
        }

        public List<MonitoredEventLogDescriptor> NewEventLogs
        {
            get
            {
                return _newEventLogs;
            }
            private set
            {
                _newEventLogs = value;
            }
        }
        public List<MonitoredEventLogDescriptor> DeletedEventLogs
        {
            get
            {
                return _deletedEventLogs;
            }
            private set
            {
                _deletedEventLogs = value;
            }
        }

    }
}
