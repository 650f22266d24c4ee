using System;
using System.Management.Automation;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.Common.Interfaces;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers
{
    /// <summary>
    /// <para type="synopsis">Removes the Trigger with the specified TriggerId.</para>
    /// <para type="description">
    /// Allows you to remove an existing trigger.
    /// </para>
    /// </summary>
    /// <example>
    ///   <code>Remove-CUTrigger -TriggerId ea407404-69eb-4cd4-8abc-37be99b08813</code>
    /// </example>
    [Cmdlet(VerbsCommon.Remove, "CUTrigger")]
    public class RemoveCuTrigger : ZalriVioPSCmdlet
    {
        /// <summary>
        /// <para type="description">Mandatory: Unique id of trigger.</para>
        /// </summary>
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public Guid TriggerId { get; set; }
        /// <summary>
        /// Deletes one trigger per pipeline record. The confirmation message uses the name and id
        /// from the service reply, not the id that was passed in.
        /// </summary>
        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService svc) =>
            {
                // The call is waited on synchronously, so the message is written only after the
                // service has finished the removal.
                RemoveIncidentTriggerResponse response = ((IIncidentTriggerService)svc).RemoveIncidentTrigger(TriggerId).GetAwaiter().GetResult();
                // This message is the only output written, because WriteSuccessMessage is empty.
                WriteObject($"Trigger '{response.Name}' - {response.Id} was deleted successfully");
            });
        }
        /// <summary>
        /// Empty because the deletion message is already written inside ProcessRecord.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
}
