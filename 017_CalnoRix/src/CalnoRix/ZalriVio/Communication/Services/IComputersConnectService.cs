using System.ServiceModel;

namespace CalnoRix.ZalriVio.Communication.Services
{
    /// <summary>
    /// Lets another process of this machine connect the engine to all the tree's computers, or
    /// disconnect them all.
    /// </summary>
    [ServiceContract]
    public interface IComputersConnectService
    {
        [OperationContract]
        void ConnectComputers();

        [OperationContract]
        void DisconnectComputers();
    }
}
