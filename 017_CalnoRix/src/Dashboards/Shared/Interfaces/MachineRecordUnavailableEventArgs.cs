/*
 * Event data naming a machine record and its unique name.
 */
using CalnoRix.ZalriVio.Client.Records;
using System;

namespace Dashboards.Shared.Interfaces
{
    public class MachineRecordUnavailableEventArgs : EventArgs
    {
        public paMachineRecord MachineRecord { get; set; }

        public string UniqueName { get; set; }
    }
}
