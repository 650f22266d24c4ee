/*
 * Event data that hands a single incident trigger to the subscribers of an advanced-trigger event.
 */
using System;
using System.Collections.Concurrent;

namespace CalnoRix.ZalriVio.Client.Incidents.Observer
{
    public class AdvancesTriggersEventArgs : EventArgs
    {  
        public IncidentTrigger Trigger { get => _trigger; set => _trigger = value; }
        IncidentTrigger _trigger;
    }
}
