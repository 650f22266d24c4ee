/*
 * WCF contract that looks up one observable trigger by a string and returns a response object; it
 * also inherits IsAlive.
 */
using System.ServiceModel;
using ZalriVio.PowerShell.Common.Contract.ObservableTriggerService;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    [ServiceContract]
    public interface IObservableTriggerService : IPowershellService
    {
        [OperationContract]
        GetObservableTriggerResponse GetObservableTrigger(string trigger);
    }
}
