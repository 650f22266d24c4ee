/*
 * Issues a token for a monitor authentication claim. Declared faults reach WCF clients as
 * FaultException of MonitorAuthenticationFault.
 */
using System.ServiceModel;
using ZalriVio.ClusterMonitor.Shared.Interfaces;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Security
{
    [TokensIgnore]
    [ServiceContract]
    [IgnoreInterception]
    public interface IAuthenticationService
    {
        [OperationContract]
        [FaultContract(typeof(MonitorAuthenticationFault))]
        TokenGettingResult GetToken(MonitorAuthenticationClaim authenticationClaim);
    }
}
