/*
 * Health sync loop activated with an interval, exposing a settable accessibility flag.
 */
using System;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces
{
    public interface ICoreConfigurationHealthSyncLoop : IDeactivatable
    {
        void Activate(TimeSpan syncLoopInterval);

        bool IsCoreConfigAccessible { get; set; }
    }
}
