/*
 * Creates an incident trigger by copying every bound parameter into an AddIncidentTriggerRequest,
 * sending it to the service and writing the response. BeginProcessing first checks that the
 * settings object matching the chosen TriggerType was supplied, and it throws before any service
 * call if it was not. ProcessRecord then builds and sends one request per processed record,
 * blocking on the asynchronous AddIncidentTrigger call. Settings objects that do not match the
 * trigger type are not rejected; they are passed along unchanged.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers
{
    [Cmdlet(VerbsCommon.Add, "CUTrigger")]
    public class AddCuTrigger : SecuredZalriVioPSCmdlet
    {
        // Required
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string TriggerName { get; set; }

        // Optional
        [Parameter(Mandatory = false, Position = 2, ValueFromPipelineByPropertyName = true)]
        public string Description { get; set; }

        // Required
        [Parameter(Mandatory = true, Position = 3, ValueFromPipelineByPropertyName = true)]
        public IncidentTriggerType TriggerType { get; set; }

        // Optional
        [Parameter(Mandatory = false, Position = 4, ValueFromPipelineByPropertyName = true)]
        public TimeSpan? MinTimeBetweenIncidents { get; set; }

        // Optional
        [Parameter(Mandatory = false, Position = 5, ValueFromPipelineByPropertyName = true)]
        public TriggerScope Scope { get; set; }

        // Required
        [Parameter(Mandatory = true, Position = 6, ValueFromPipelineByPropertyName = true)]
        public string IncidentScheduleId { get; set; }

        // Optional
        [Parameter(Mandatory = false, Position = 7, ValueFromPipelineByPropertyName = true)]
        public List<AddTriggerActionRequest> Actions { get; set; }

        // Optional
        [Parameter(Mandatory = false, Position = 8, ValueFromPipelineByPropertyName = true)]
        public List<TriggerFilterNode> FilterNodes { get; set; }

        // Optional
        [Parameter(Mandatory = false, Position = 9, ValueFromPipelineByPropertyName = true)]
        public AddAdvancedTriggerSettingsRequest AdvancedTriggerSettings { get; set; }

        // Optional
        [Parameter(Mandatory = false, Position = 10, ValueFromPipelineByPropertyName = true)]
        public AddScheduleTriggerSettingsRequest TriggerScheduleSettings { get; set; }

        // Optional
        [Parameter(Mandatory = false, Position = 11, ValueFromPipelineByPropertyName = true)]
        public AddStressRecordTriggerSettingsRequest TriggerStressRecordSettings { get; set; }

        // Optional
        [Parameter(Mandatory = false, Position = 12, ValueFromPipelineByPropertyName = true)]
        public AddComputerDownPropertiesRequest ComputerDownProperties { get; set; }

        // Optional
        [Parameter(Mandatory = false, Position = 13, ValueFromPipelineByPropertyName = true)]
        public AddSessionStateChangedPropertiesRequest SessionStateChangedProperties { get; set; }


        /// <summary>
        /// Runs before ProcessRecord and enforces a pairing rule: each trigger type listed in the
        /// switch needs its own settings object. For example, TriggerType StressLevel with no
        /// TriggerStressRecordSettings throws PSArgumentNullException, and no trigger is sent.
        /// Types not listed in the switch need no extra object here.
        /// </summary>
        protected override void BeginProcessing()
        {
            // The pairs are StressLevel with TriggerStressRecordSettings, MachineDown with
            // ComputerDownProperties, SessionStateChanged with SessionStateChangedProperties,
            // Advanced with AdvancedTriggerSettings, and Scheduled with TriggerScheduleSettings.
            switch (TriggerType)
            {
                case IncidentTriggerType.StressLevel:
                    if (TriggerStressRecordSettings == null)
                        throw new PSArgumentNullException($"The {nameof(TriggerStressRecordSettings)} property cannot be null in case when {nameof(TriggerType)} is {TriggerType}.");
                    break;
                case IncidentTriggerType.MachineDown:
                    // The message names both the missing property and the chosen type, e.g. "The
                    // ComputerDownProperties property cannot be null in case when TriggerType is
                    // MachineDown."
                    if (ComputerDownProperties == null)
                        throw new PSArgumentNullException($"The {nameof(ComputerDownProperties)} property cannot be null in case when {nameof(TriggerType)} is {TriggerType}.");
                    break;
                case IncidentTriggerType.SessionStateChanged:
                    if (SessionStateChangedProperties == null)
                        throw new PSArgumentNullException($"The {nameof(SessionStateChangedProperties)} property cannot be null in case when {nameof(TriggerType)} is {TriggerType}.");
                    break;
                case IncidentTriggerType.Advanced:
                    if (AdvancedTriggerSettings == null)
                        throw new PSArgumentNullException($"The {nameof(AdvancedTriggerSettings)} property cannot be null in case when {nameof(TriggerType)} is {TriggerType}.");
                    break;
                case IncidentTriggerType.Scheduled:
                    if (TriggerScheduleSettings == null)
                        throw new PSArgumentNullException($"The {nameof(TriggerScheduleSettings)} property cannot be null in case when {nameof(TriggerType)} is {TriggerType}.");
                    break;
            }
        }

        /// <summary>
        /// Each processed record produces one request and one written response, using whatever
        /// parameter values are bound for that record.
        /// </summary>
        protected override void ProcessRecord()
        {
            InvokeServiceMethod(svc =>
            {
                // Every field is copied as is, including null optional settings and a null
                // MinTimeBetweenIncidents; no defaults are filled in on this side.
                AddIncidentTriggerRequest request = new AddIncidentTriggerRequest
                {
                    TriggerName = TriggerName,
                    Description = Description,
                    TriggerType = TriggerType,
                    MinTimeBetweenIncidents = MinTimeBetweenIncidents,
                    Scope = Scope,
                    IncidentScheduleId = IncidentScheduleId,
                    Actions = Actions,
                    FilterNodes = FilterNodes,
                    AdvancedTriggerSettings = AdvancedTriggerSettings,
                    TriggerScheduleSettings = TriggerScheduleSettings,
                    TriggerStressRecordSettings = TriggerStressRecordSettings,
                    ComputerDownProperties = ComputerDownProperties,
                    SessionStateChangedProperties = SessionStateChangedProperties
                };
                // Blocks until the service replies; a failure surfaces as the original exception
                // and no response is written.
                AddIncidentTriggerResponse response = svc.AddIncidentTrigger(request).GetAwaiter().GetResult();
                WriteObject(response);
            });
        }

        /// <summary>
        /// This override is empty, so the hook writes nothing; the response object written above is
        /// the only output.
        /// </summary>
        protected override void WriteSuccessMessage() {}    }
}
