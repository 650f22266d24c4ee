/*
 * Searches trigger templates by any combination of source, type, name and template id. Each result
 * is converted into its general or webhook output shape through ToOutputTriggerTemplateData before
 * it is written. All four filters are optional, so omitted ones reach the request as null. An
 * empty result produces a warning instead of output.
 */
using System.Linq;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates.Data;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.User.Cmdlets.Triggers.Extensions;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers
{
    [Cmdlet(VerbsCommon.Get, "CUTriggerTemplates")]
    public class GetCuTriggerTemplates : ZalriVioPSCmdlet
    {
        [Parameter(Mandatory = false, Position = 1, ValueFromPipelineByPropertyName = true)]
        public TriggerTemplateSource? Source { get; set; }

        [Parameter(Mandatory = false, Position = 2, ValueFromPipelineByPropertyName = true)]
        public TriggerTemplateType? Type { get; set; }

        [Parameter(Mandatory = false, Position = 3, ValueFromPipelineByPropertyName = true)]
        public string Name { get; set; }

        [Parameter(Mandatory = false, Position = 4, ValueFromPipelineByPropertyName = true)]
        public string TemplateId { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(svc =>
            {
                // Source and Type are nullable enums, so leaving them out sends null rather than
                // each enum's default value.
                GetTriggerTemplatesRequest request = new GetTriggerTemplatesRequest
                {
                    Source = Source,
                    Type = Type,
                    Name = Name,
                    TemplateId = TemplateId
                };

                GetTriggerTemplatesResponse response = svc.GetTriggerTemplates(request);

                if (!response.Templates.Any())
                {
                    WriteWarning("No trigger templates found");
                    return;
                }

                foreach (var item in response.Templates)
                {
                    // Conversion happens per item. A template of an unsupported type throws
                    // NotSupportedException after the earlier templates have already been written
                    // to the pipeline.
                    WriteObject((item).ToOutputTriggerTemplateData());
                }
            });
        }

        protected override void WriteSuccessMessage() {}
    }
}
