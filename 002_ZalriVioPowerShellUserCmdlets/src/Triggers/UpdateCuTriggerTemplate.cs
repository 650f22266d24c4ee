/*
 * Updates a trigger template by Id with any of a new name, body, subject or HTTP headers, and
 * writes the returned template in its general or webhook output shape. Omitted text fields are
 * sent as null. The DisableJSONValidation switch is converted to a plain bool on the request.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.User.Cmdlets.Triggers.Extensions;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers
{
    [Cmdlet(VerbsData.Update, "CUTriggerTemplate")]
    public class UpdateCuTriggerTemplate : ZalriVioPSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string Id { get; set; }

        [Parameter(Mandatory = false, Position = 2, ValueFromPipelineByPropertyName = true)]
        public string Name { get; set; }

        [Parameter(Mandatory = false, Position = 3, ValueFromPipelineByPropertyName = true)]
        public string Body { get; set; }

        [Parameter(Mandatory = false, Position = 4, ValueFromPipelineByPropertyName = true)]
        public string Subject { get; set; }

        [Parameter(Mandatory = false, Position = 5, ValueFromPipelineByPropertyName = true)]
        public string HttpHeaders { get; set; }

        [Parameter(Mandatory = false, Position = 6, ValueFromPipelineByPropertyName = true)]
        public SwitchParameter DisableJSONValidation { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(svc =>
            {
                // DisableJsonValidation is false unless the switch is given. Subject and
                // HttpHeaders are both forwarded as given; the request does not choose between
                // them by template type.
                UpdateTriggerTemplateRequest request = new UpdateTriggerTemplateRequest
                {
                    Id = Id,
                    Name = Name,
                    Body = Body,
                    Subject = Subject,
                    HttpHeaders = HttpHeaders,
                    DisableJsonValidation = DisableJSONValidation.IsPresent
                };

                UpdateTriggerTemplateResponse resoponse = svc.UpdateTriggerTemplate(request);
                // If the returned template's type is neither General nor WebHook, the conversion
                // throws NotSupportedException and nothing is written.
                WriteObject(resoponse.Template.ToOutputTriggerTemplateData());
            });
        }

        protected override void WriteSuccessMessage() {}   
     }
}
