/*
 * Three cmdlets for the actions attached to an incident trigger: update one by trigger and action
 * ID, add one to a trigger, and remove one. Each casts the configuration service to the incident
 * trigger interface and blocks on the asynchronous call with GetAwaiter().GetResult(), so failures
 * surface as the original exception rather than an AggregateException. Only the remove cmdlet
 * writes output, a confirmation built from the service response; update and add write nothing when
 * they succeed.
 */
using System;
using System.Management.Automation;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers
{
    [Cmdlet(VerbsData.Update, "CUTriggerAction")]
    public class UpdateCuTriggerAction : SecuredZalriVioPSCmdlet
    {

        /// <summary>
        /// <para type="description">Mandatory: Unique id of trigger.</para>
        /// </summary>
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public Guid TriggerId { get; set; }

        /// <summary>
        /// <para type="description">Mandatory: Unique id of trigger action.</para>
        /// </summary>
        [Parameter(Mandatory = true, Position = 2, ValueFromPipelineByPropertyName = true)]
        public Guid TriggerActionId { get; set; }

        /// <summary>
        /// <para type="description">Mandatory: request body stream - UpdateTriggerActionRequest </para>
        /// </summary>
        [Parameter(Mandatory = true, Position = 3, ValueFromPipelineByPropertyName = true)]
        public UpdateTriggerActionRequest Action { get; set; }

        /// <summary>
        /// Passes the caller's UpdateTriggerActionRequest to the service unchanged, with the two
        /// IDs selecting which action of which trigger it applies to.
        /// </summary>
        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService svc) =>
            {
                ((IIncidentTriggerService)svc).UpdateIncidentTriggerAction(TriggerId, TriggerActionId, Action).GetAwaiter().GetResult();
            });
        }

        /// <summary>
        /// The override has no body, so a successful update stays silent.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
    [Cmdlet(VerbsCommon.Add, "CUTriggerAction")]
    public class AddCuTriggerAction : SecuredZalriVioPSCmdlet
    {

        /// <summary>
        /// <para type="description">Mandatory: Unique id of trigger.</para>
        /// </summary>
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public Guid TriggerId { get; set; }

        /// <summary>
        /// <para type="description">Mandatory: request body stream - AddTriggerActionRequest </para>
        /// </summary>
        [Parameter(Mandatory = true, Position = 2, ValueFromPipelineByPropertyName = true)]
        public AddTriggerActionRequest Action { get; set; }

        /// <summary>
        /// Sends the AddTriggerActionRequest for the given trigger as is. The service result is
        /// discarded, so no new action ID is returned to the caller.
        /// </summary>
        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService svc) =>
            {
                ((IIncidentTriggerService)svc).AddIncidentTriggerAction(TriggerId, Action).GetAwaiter().GetResult();
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }

    /// <summary>
    /// Unlike the update and add cmdlets, this one derives from ZalriVioPSCmdlet rather than
    /// SecuredZalriVioPSCmdlet.
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "CUTriggerAction")]
    public class RemoveCuTriggerAction : ZalriVioPSCmdlet
    {
        /// <summary>
        /// <para type="description">Mandatory: Unique id of trigger.</para>
        /// </summary>
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public Guid TriggerId { get; set; }

        /// <summary>
        /// <para type="description">Mandatory: Unique id of trigger action.</para>
        /// </summary>
        [Parameter(Mandatory = true, Position = 2, ValueFromPipelineByPropertyName = true)]
        public Guid TriggerActionId { get; set; }
        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService svc) =>
            {
                RemoveIncidentTriggerActionResponse response = ((IIncidentTriggerService)svc).RemoveIncidentTriggerAction(TriggerId, TriggerActionId).GetAwaiter().GetResult();
                // The message takes the names and IDs from the service response rather than from
                // the parameters, so it reports what the service returned.
                WriteObject($"Action '{response.ActionFriendlyName}' - {response.ActionId} was deleted successfully for trigger '{response.TriggerName}' - {response.TriggerId}");
            });
        }
        protected override void WriteSuccessMessage()
        {
        }
    }
}
