/*
 * Contract combining cluster behavior and disposal with a single notification that a license was
 * crossed.
 */
using System;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using ZalriVio.ClusterMonitor.Shared.Interfaces;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public interface ILicenseBreachHandler : IClusterBehavior, IDisposable
    {
        void LicenseWasCrossed(LicenseCrossedRequest crossedLicense);
    }
}
