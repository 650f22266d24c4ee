using System.ServiceModel;

namespace CalnoRix.ZalriVio.Communication.Services
{
    /// <summary>
    /// The incidents kept while no incidents service could take them: how many, and dropping
    /// them.
    /// </summary>
    [ServiceContract]
    public interface IIncidentsBuffer
    {
        [OperationContract]
        int GetIncidentsBufferCount();

        [OperationContract]
        void ClearIncidentsBuffer();
    }
}
