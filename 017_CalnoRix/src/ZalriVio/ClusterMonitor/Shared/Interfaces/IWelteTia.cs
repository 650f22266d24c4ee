/*
 * WCF contract with one operation that switches query profiling on or off.
 */
using System.ServiceModel;

namespace ZalriVio.ClusterMonitor.Shared.Interfaces
{
    [ServiceContract]
    public interface IWelteTia
    {
        [OperationContract]
        void EnableQueryProfiling(bool enableLog);
    }
}
