/*
 * Deletes one trigger template by Id and writes a confirmation string built from the name and id
 * that the service returns for the deleted template.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers
{
    [Cmdlet(VerbsCommon.Remove, "CUTriggerTemplate")]
    public class RemoveCuTriggerTemplate : ZalriVioPSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string Id { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(svc =>
            {
                DeleteTriggerTemplateRequest request = new DeleteTriggerTemplateRequest
                {
                    Id = Id
                };

                var resoponse = svc.DeleteTriggerTemplate(request);
                // The output is a plain string, e.g. "Template 'Daily' - T1 was deleted
                // successfully", not the response object.
                WriteObject($"Template '{resoponse.Name}' - {resoponse.Id} was deleted successfully");
            });
        }

        protected override void WriteSuccessMessage() {}
    }
}
