/*
 * Carries a Windows event-log incident task at the organization site, reading the entry type and
 * event ID from the trigger action's properties.
 */
using System;
using System.Diagnostics;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Incidents;

namespace CalnoRix.ZalriVio.Client
{
    public class IncidentEventLogEntryAction : IncidentAction
    {
        public IncidentEventLogEntryAction(TriggerAction action, paRecord record) : base(action, record)
        {
        }

        public string Message { get; set; }
        public ushort EventId { get; private set; }

        public override eIncidentTaskType TaskType => eIncidentTaskType.incidntTskTypWindowsEvent;

        protected override void SetProperties()
        {
            if (_action.Properties.TryGetValue("EventType", out TriggerActionProperty prop))
            {
                // The numeric text is cast straight to the enum, so "4" gives
                // EventLogEntryType.Information. Non-numeric text throws FormatException.
                var type = Convert.ToInt32(prop.Value);
                EntryType = (EventLogEntryType) type;
            }

            if (_action.Properties.TryGetValue("EventId", out prop))
            {
                // Convert.ToUInt16 accepts 0 to 65535, and numbers outside that range throw
                // OverflowException. A missing property leaves EventId at its previous value.
                EventId = Convert.ToUInt16(prop.Value);
            }
        }

        protected override ActionSiteType GetActionType()
        {
            return ActionSiteType.OrganizationSite;
        }
    }
}
