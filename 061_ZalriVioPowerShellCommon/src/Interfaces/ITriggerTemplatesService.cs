/*
 * WCF contract for trigger templates, with get, create, update and delete operations. Each takes a
 * request object and returns a matching response synchronously; unlike ITriggerSchedulesService,
 * none of them returns a Task. It also inherits IsAlive.
 */
using System.ServiceModel;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates;

namespace ZalriVio.PowerShell.Common.Interfaces
{
    [ServiceContract]
    public interface ITriggerTemplatesService : IPowershellService
    {
        [OperationContract]
        GetTriggerTemplatesResponse GetTriggerTemplates(GetTriggerTemplatesRequest request);

        [OperationContract]
        CreateTriggerTemplateResponse CreateTriggerTemplate(CreateTriggerTemplateRequest request);
        
        [OperationContract]
        UpdateTriggerTemplateResponse UpdateTriggerTemplate(UpdateTriggerTemplateRequest request);
        
        [OperationContract]
        DeleteTriggerTemplateResponse DeleteTriggerTemplate(DeleteTriggerTemplateRequest request);
    }
}
