/*
 * Declares a liveness check on one URL, reported as an IsAliveStatus.
 */
using CalnoRix.ZalriVio.Client.Streaming.Components;

namespace CalnoRix.ZalriVio.Client.Streaming.Interfaces
{
    public interface IUrlVerifier
    {
        IsAliveStatus TryIsAliveCheck(string url);
    }
}
