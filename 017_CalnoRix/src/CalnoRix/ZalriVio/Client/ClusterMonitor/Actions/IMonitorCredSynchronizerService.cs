using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.CredentialsSync;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// WCF contract through which monitors compare and copy their stored credentials.
    /// </summary>
    [ServiceContract]
    public interface IMonitorCredSynchronizerService
    {
        [OperationContract]
        Task<MonitorCredentialsStatusResponse> GetMonitorCredentialsStatus();

        [OperationContract]
        void UpdateMonitorCredentials(IEnumerable<MonitorKeyChainItem> toUpdate);

        [OperationContract]
        IEnumerable<MonitorKeyChainItem> GetCredentials(string[] credentialsId);
    }
}
