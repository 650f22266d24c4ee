using System.ServiceModel;

namespace CalnoRix.ZalriVio.Communication.Services
{
    /// <summary>
    /// Lets another process of this machine turn the engine's automatic connection to the
    /// computers off and on.
    /// </summary>
    [ServiceContract]
    public interface IAutoConnectDisabler
    {
        [OperationContract]
        void DisableAutoConnect();

        [OperationContract]
        void EnableAutoConnect();
    }
}
