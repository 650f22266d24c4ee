using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    /// <summary>
    /// Starts and stops the interaction with the master service.
    /// </summary>
    [ServiceContract]
    public interface IMasterServiceStarter
    {
        [OperationContract]
        void Start();

        [OperationContract]
        void Stop();
    }
}
