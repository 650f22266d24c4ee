/*
 * WCF contract for running actions, listing the actions that are available, reading an action's
 * signature and reading saved credentials; it also inherits IsAlive from IPowershellService.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    [ServiceContract]
    public interface IActionsManageService : IPowershellService
    {
        /// <summary>
        /// Both run operations and GetSavedCredentials are marked SensitiveMethod; the two read
        /// operations for listings and signatures are not.
        /// </summary>
        [OperationContract, SensitiveMethod]
        string ExecuteActionAsync(RunActionsDataRequest request);

        [OperationContract, SensitiveMethod]
        Task<string> ExecuteAction(RunActionsDataRequest request);

        [OperationContract]
        string GetAvailableActions(ListActionsDataRequest request);

        [OperationContract]
        string GetActionSignature(string actionId);

        [OperationContract, SensitiveMethod]
        string GetSavedCredentials(string userName, string domain, string site);
    }
}
