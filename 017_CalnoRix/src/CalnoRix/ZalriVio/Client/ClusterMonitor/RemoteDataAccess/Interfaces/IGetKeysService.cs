/*
 * WCF contract that fetches key data by its keys id.
 */
using System.ServiceModel;


namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces
{
    [ServiceContract]
    public interface IGetKeysService
    {
        [OperationContract]
        KeysData GetKeysData(string keysId);
    }
}
