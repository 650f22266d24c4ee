/*
 * Carries the hypervisor command phase that HypervisorCommand passes to its PhaseChanged event
 * subscribers.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Records.Hypervisors
{
    public class CommandPhaseChangeEventArgs : EventArgs
    {
        public CommandPhaseChangeEventArgs(HypervisorCommandPhases phase)
        {
            Phase = phase;
        }

        public HypervisorCommandPhases Phase { get; private set; }
    }
}
