/*
 * Event data naming a table, a trigger identifier and that trigger's filter property, so that a
 * subscriber can update one advanced trigger.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Incidents.Observer
{
    public class AdvanceTriggersUpdateEventArgs : EventArgs
    {
        public string TableName { get => _tableName; set => _tableName = value; }
        public string TriggerID { get => _triggerID; set => _triggerID = value; }
        public TriggerFilterProperty AdvancedTriggerFilterProperty { get => _advTriggerFilterProperty; set => _advTriggerFilterProperty = value; }

        string _tableName, _triggerID;
        TriggerFilterProperty _advTriggerFilterProperty;
    }
}
