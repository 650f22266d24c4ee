/*
 * Declares a WCF service contract with one operation that takes a RedirectRequest, returns a URL
 * string and reports failures as ErrorParameters faults.
 */
using System.ServiceModel;
using UserManagement.DataContracts;
using UserManagement.Exceptions;

namespace DraneNex
{
    [ServiceContract]
    public interface IDraneNexService
    {
        /// <summary>
        /// Explicit Action and ReplyAction values fix the SOAP action headers, which clients must
        /// match.
        /// </summary>
        [OperationContract(Action = "http://services.example/IDraneNexService/GetWcfURL", ReplyAction = "http://services.example/IDraneNexService/GetWcfURLResponse")]
        [FaultContract(typeof(ErrorParameters), Action = "http://services.example/IDraneNexService/GetWcfURLErrorParametersFault", Name = "ErrorParameters", Namespace = "http://schemas.datacontract.org/2004/07/DraneNex.Exceptions")]
        string GetWcfURL(RedirectRequest request);
    }
}
