/*
 * Shared base for the Enable and Disable trigger cmdlets. Subclasses only supply Enabled, and this
 * class sends the deduplicated trigger IDs with that flag to the incident trigger service in one
 * call, then writes back the status responses.
 */
using System;
using System.Linq;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.Common.Contract.Triggers;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers
{
    public abstract class ToggleCuTriggerBase : SecuredZalriVioPSCmdlet
    {
        protected abstract bool Enabled { get; }
        
        /// <summary>
        /// <para type="description">Mandatory: The triggers ids </para>
        /// </summary>
        /// <example>
        ///   <code>TriggerIds = @('ea407404-69eb-4cd4-8abc-37be99b08813')</code>
        /// </example>
        /// <example>
        ///   <code>TriggerIds = @('ea407404-69eb-4cd4-8abc-37be99b08813','adb7968a-b1d8-46c1-9e8e-22cd74e79e26')</code>
        /// </example>
        /// <example>
        ///   <code>Get-CUTrigger | foreach {$_.TriggerId}</code>
        /// </example>
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public Guid[] TriggerIds { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService svc) =>
            {
                // Duplicates are removed before the call; for example, IDs a, a, b are sent as a,
                // b.
                Guid[] triggerIds = TriggerIds.Distinct().ToArray();
                IncidentTriggerUpdateStatusResponse[] update = ((IIncidentTriggerService)svc).ToggleIncidentTrigger(triggerIds, Enabled).GetAwaiter().GetResult();
                // The whole response array is written as one pipeline object, not one object per
                // trigger.
                WriteObject(update);
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
