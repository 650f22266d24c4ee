/*
 * Gathers what login through the monitor needs: the public key, cached key data by keys id,
 * credential validation, and translation of a UPN into another name form.
 */
using System.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.UserMembership;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces
{
    public interface ILoginViaMonitorManager
    {
        GetPublicKeyInfo GetPublicKey();

        KeysData GetCachedKeysData(string keysId);

        ValidateCredentialsInfo ValidateCredentials(ValidateCredentialsRequest request);

        TranslateNameResponse TranslateUserName(string upn);
    }
}
