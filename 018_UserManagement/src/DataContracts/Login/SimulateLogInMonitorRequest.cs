using System.Runtime.Serialization;

namespace UserManagement.DataContracts.Login
{
    /// <summary>
    /// A monitor's simulated log-in: the monitor is known from its session, so the request carries
    /// nothing more.
    /// </summary>
    [DataContract]
    public class SimulateLogInMonitorRequest : BaseRequest
    {
    }
}
