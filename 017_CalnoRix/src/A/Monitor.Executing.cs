/*
 * Describes one executing action: its action and record identifiers, timeout, target agent,
 * triggering trigger, source computer and start time. All of these are plain settable properties.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Microsoft.Win32;
using CalnoRix.ZalriVio.Client.Actions;
using CalnoRix.ZalriVio.Client.MonitorService;
using ZalriVio.ClusterMonitor.Shared.Operation;


namespace A
{
    class XWW
    {
        public string ActionId { get; set; }
        public int RecordId { get; set; }
        public TimeSpan Timeout { get; set; }
        public string TargetAgent { get; set; }

        public string TriggerId { get; set; }
        public string TriggerName { get; set; }

        public string SourceComputer { get; set; }
        public DateTime StartTime { get; set; }
    }
}
