using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    /// <summary>
    /// Tells other processes of this machine who the current master is.
    /// </summary>
    [ServiceContract]
    public interface IMasterInfo
    {
        [OperationContract]
        MasterInfo GetMasterInfo();
    }
}
