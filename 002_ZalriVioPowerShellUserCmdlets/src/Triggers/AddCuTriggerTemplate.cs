using System.Management.Automation;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates.Data;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.User.Cmdlets.Triggers.Extensions;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers
{
    /// <summary>
    /// <para type="synopsis">Creates a new Trigger Template.</para>
    /// <para type="description">
    /// Allows you to create a new trigger Template.
    ///</para>
    /// </summary>
    /// <example>
    /// <code>
    /// Add-CUTriggerTemplate -Name 'ez_definittion' -Type (4||3)
    /// </code>
    /// </example>
    /// <example>
    /// <code>
    /// Add-CUTriggerTemplate -Name 'snmp_ez' -Type 4 -Body '@{"TriggerName":"[TriggerName]","Description":"[TriggerDescription]"}'
    /// </code>
    /// </example>
    [Cmdlet(VerbsCommon.Add, "CUTriggerTemplate")]
    public class AddCuTriggerTemplate : ZalriVioPSCmdlet
    {
        /// <summary>
        /// <para type="description">Mandatory: Name of the Template.</para>
        /// </summary>
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string Name { get; set; }

        /// <summary>
        /// <para type="description">Mandatory: Type of the Template.</para>
        /// </summary>
        [Parameter(Mandatory = true, Position = 2, ValueFromPipelineByPropertyName = true)]
        public TriggerTemplateType Type { get; set; }

        /// <summary>
        /// <para type="description">Mandatory for HTTP Type. Body for the Template.</para>
        /// </summary>
        [Parameter(Mandatory = false, Position = 3, ValueFromPipelineByPropertyName = true)]
        public string Body { get; set; }

        /// <summary>
        /// <para type="description">Mandatory for Email Type. Subject for the Template.</para>
        /// </summary>
        [Parameter(Mandatory = false, Position = 4, ValueFromPipelineByPropertyName = true)]
        public string Subject { get; set; }

        /// <summary>
        /// <para type="description">Mandatory for HTTP Type. Header for the Template.</para>
        /// </summary>
        [Parameter(Mandatory = false, Position = 5, ValueFromPipelineByPropertyName = true)]
        public string HttpHeaders { get; set; }


        /// <summary>
        /// <para type="description">Set the switch to skip serverside validation of the JSON elements (could be useful for Ivanti [ITSM] templates). </para>
        /// </summary>
        [Parameter(Mandatory = false, Position = 6, ValueFromPipelineByPropertyName = true)]
        public SwitchParameter DisableJSONValidation { get; set; }

        /// <summary>
        /// Builds the template request. The service decides which fields are required for each
        /// type.
        /// </summary>
        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService svc) =>
            {
                // DisableJsonValidation is true only when the switch is given.
                var req = new CreateTriggerTemplateRequest
                {
                    Name = Name,
                    Type = Type,
                    Body = Body,
                    Subject = Subject,
                    HttpHeaders = HttpHeaders,
                    DisableJsonValidation = DisableJSONValidation.IsPresent
                };

                // Only for ServiceNowIncident are a missing Body and HttpHeaders replaced with
                // empty strings. For every other type they stay null.
                if (Type == TriggerTemplateType.ServiceNowIncident)
                {
                    req.Body = Body ?? string.Empty;
                    req.HttpHeaders = HttpHeaders ?? string.Empty;
                }

                // This is a direct call with no awaiting.
                CreateTriggerTemplateResponse response = ((ITriggerTemplatesService)svc).CreateTriggerTemplate(req);
                // The returned template is converted to its output form before it is written.
                WriteObject(response.Template.ToOutputTriggerTemplateData());
            });
        }
        /// <summary>
        /// Empty because the template is already written.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
}
