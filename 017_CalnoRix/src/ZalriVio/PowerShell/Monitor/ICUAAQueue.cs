using System.Collections.Generic;
using System.ServiceModel;

namespace ZalriVio.PowerShell.Monitor
{
    /// <summary>
    /// The monitor's queue of automated actions, as the console engine registers it as an
    /// external service: the queued entries, and clearing them.
    /// </summary>
    [ServiceContract]
    public interface ICUAAQueue
    {
        [OperationContract]
        string ClearCUAAQueue();

        [OperationContract]
        List<string> GetCUAAQueue();
    }
}
