/*
 * Looks up a KeyChainItem by key chain id, monitor id and a long time stamp.
 */
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface ISharedCredentialsStore
    {
        KeyChainItem GetSharedCredentials(string keyChainId, string monitorId, long timeStamp, bool isMonitorShared = false);
    }
}
