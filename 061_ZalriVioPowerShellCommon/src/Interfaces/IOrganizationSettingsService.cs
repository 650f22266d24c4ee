/*
 * WCF contract that sets the Azure collecting rules mode from a request object and returns a Task;
 * it also inherits the IsAlive check.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using ZalriVio.PowerShell.Common.Contract.OrganizationSettings;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    [ServiceContract]
    public interface IOrganizationSettingsService : IPowershellService
    {
        [OperationContract]
        Task SetAzureCollectingRulesMode(SetAzureCollectingRulesModeRequest request);
    }
}
