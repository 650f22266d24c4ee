using System.Runtime.Serialization;

namespace LibUserManagement.DataContracts
{
    /// <summary>
    /// The real-time dashboard settings sent with a request to set up the organization's
    /// dashboard instance.
    /// </summary>
    [DataContract]
    public class SolveSettings
    {
    }
}
