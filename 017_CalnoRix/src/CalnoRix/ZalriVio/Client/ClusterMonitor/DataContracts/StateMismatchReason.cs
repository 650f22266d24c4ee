using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts
{
    /// <summary>
    /// Why a member's state does not match what a peer expects; several reasons can hold at once.
    /// </summary>
    [Flags]
    public enum StateMismatchReason
    {
        None = 0,
        Master = 1,
        InvalidatingPerception = 2,
        ClaimEvidenceIsObsolete = 4,
        Position = 8,
        IndependentSitesSettings = 16
    }
}
