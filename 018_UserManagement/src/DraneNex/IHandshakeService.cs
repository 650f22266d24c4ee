/*
 * Declares two WCF contracts with a GetWcfURL operation that takes a RedirectRequest and returns a
 * URL, as a plain string or as a ResponseGetUrl.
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
        /// Explicit action names fix the SOAP action strings on the wire, and failures reach
        /// clients as typed ErrorParameters faults.
        /// </summary>
        [FaultContract(typeof(ErrorParameters), Namespace = "http://schemas.datacontract.org/2004/07/DraneNex.Exceptions", Action = "http://calnorix.com/IDraneNexService/GetWcfURLErrorParametersFault", Name = "ErrorParameters")]
        [OperationContract(ReplyAction = "http://calnorix.com/IDraneNexService/GetWcfURLResponse", Action = "http://calnorix.com/IDraneNexService/GetWcfURL")]
        string GetWcfURL(RedirectRequest request);

    }
    /// <summary>
    /// Same operation name as IDraneNexService, but it returns a ResponseGetUrl instead of a plain
    /// string.
    /// </summary>
    [ServiceContract]
    public interface IHandshakeService
    {
        [OperationContract]
        ResponseGetUrl GetWcfURL(RedirectRequest request);

    }
}
