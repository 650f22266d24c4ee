/*
 * Fetches the public key as a response object, tagged with the caller's request id.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces
{
    public interface IJsonGetPublicKeyProvider
    {
        GetPublicKeyResponse GetPublicKey(string requestId);
    }
}
