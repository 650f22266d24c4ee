/*
 * Looks up a private key by monitor id and keys id.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces
{
    public interface IMonitorPrivateKeyProvider
    {
        string GetPrivateKey(string monitorId, string keysId);
    }
}
