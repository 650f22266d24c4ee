using System.ServiceModel;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    /// <summary>
    /// Base contract for every service that derives from it.
    /// </summary>
    [ServiceContract]
    public interface IPowershellService
    {
        /// <summary>
        /// Used To check if the service is running
        /// </summary>
        /// <returns>true</returns>
        [OperationContract]
        bool IsAlive();
    }
}
