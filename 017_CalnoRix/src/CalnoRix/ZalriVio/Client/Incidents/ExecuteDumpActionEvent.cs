/*
 * Event data carrying one dump-to-disk incident action to handlers, raised once per action by the
 * actions dispatcher.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    public class ExecuteDumpActionEvent : EventArgs
    {
        public ExecuteDumpActionEvent(IncidentDumpToDiskAction dumpAction)
        {
            DumpAction = dumpAction;
        }

        public IncidentDumpToDiskAction DumpAction { get; set; }
    }
}
