/*
 * Defines empty data-contract request and response types for a simulated-login monitor call, whose
 * payloads carry only the fields of their base classes.
 */
#region

using System.Runtime.Serialization;
using System.ServiceModel;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Store.Domain;

#endregion

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    [DataContract]
    public class SimulateLoginRequest : MonitorBaseRequest
    {
        public SimulateLoginRequest()
        {
        }
    }

    [DataContract]
    public class SimulateLoginResponse : MonitorBaseResponse
    {
        public SimulateLoginResponse()
        {
        }
    }
}
