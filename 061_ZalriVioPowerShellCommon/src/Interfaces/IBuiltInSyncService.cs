/*
 * WCF contract that reads the EUC sync configurations for one object, keyed by its GUID string,
 * and sets a configuration from a request. It does not extend IPowershellService.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ZalriVio.PowerShell.Common.Contract.EucConnection;
using ZalriVio.PowerShell.Common.Contract.EucConnection.Data;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    [ServiceContract]
    public interface IBuiltInSyncService
    {
        [OperationContract]
        IEnumerable<FolderTreeExtensionConfig> GetEucSyncConfigs(string objectGuid);

        [OperationContract]
        void SetEucSyncConfig(SetEucSyncConfigRequest request);
    }
}
