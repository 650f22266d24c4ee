/*
 * Fetches one incident trigger by its ID and rewrites the service response into a details object
 * whose concrete type matches the trigger type. Each kind of trigger then exposes only its own
 * settings block next to the shared fields. The type-specific object is chosen first, the common
 * properties are then copied onto it, and the result is written to the pipeline as a single
 * object.
 */
using System;
using System.Management.Automation;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.User.Cmdlets.Triggers.Data.TriggerDetails;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers
{
    [Cmdlet(VerbsCommon.Get, "CUTriggerDetails")]
    public class GetCuTriggerDetails : SecuredZalriVioPSCmdlet
    {
        /// <summary>
        /// <para type="description">Mandatory: Unique id of trigger.</para>
        /// </summary>
        [Parameter(Mandatory =true, Position =1)]
        public Guid TriggerId {get;set;}
        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService svc) =>
            {
                var resp = ((IIncidentTriggerService)svc).GetIncidentTriggerDetails(TriggerId);
                // When the service returns null, the cmdlet warns and writes nothing for this
                // trigger ID.
                if (resp == null)
                {
                    WriteWarning("Could not find the requested triggerID. Try again with another triggerID.");
                    return;
                }
                // Trigger types not matched in the switch below keep this base object, so they
                // still get all the common fields but no type-specific settings.
                IncidentTriggerDetails details = new IncidentTriggerDetails();
                // Each case copies only the one settings block for its type. For example, a
                // MachineDown trigger yields a MachineDownIncidentTriggerDetails carrying
                // ComputerDownProperties and nothing from the other blocks.
                switch (resp.TriggerType)
                {
                    case Common.Contract.Triggers.IncidentTriggerType.StressLevel:
                        details = new StressLevelIncidentTriggerDetails() { TriggerStressRecordSettings = resp.TriggerStressRecordSettings };
                        break;
                    case Common.Contract.Triggers.IncidentTriggerType.MachineDown:
                        details = new MachineDownIncidentTriggerDetails() { ComputerDownProperties = resp.ComputerDownProperties };
                        break;
                    case Common.Contract.Triggers.IncidentTriggerType.SessionStateChanged:
                        details = new SessionStateChangedIncidentTriggerDetails() { SessionStateChangedProperties = resp.SessionStateChangedProperties };
                        break;
                    case Common.Contract.Triggers.IncidentTriggerType.Advanced:
                        details = new AdvancedIncidentTriggerDetails() { AdvancedTriggerSettings = resp.AdvancedTriggerSettings };
                        break;
                    case Common.Contract.Triggers.IncidentTriggerType.Scheduled:
                        details = new ScheduledIncidentTriggerDetails() { TriggerScheduleSettings = resp.TriggerScheduleSettings };
                        break;
                }

                // The common fields are set after the switch because each case replaces details
                // with a new object; copying them earlier would lose them.
                details.Enabled = resp.Enabled;
                details.IsCommon = resp.IsCommon;
                details.TableName = resp.TableName;
                details.TriggerId = resp.TriggerId;
                details.Description = resp.Description;
                details.TriggerName = resp.TriggerName;
                details.TriggerType = resp.TriggerType;
                details.CreationTime = resp.CreationTime;
                details.LastModifiedTime = resp.LastModifiedTime;
                details.MinTimeBetweenIncidents = resp.MinTimeBetweenIncidents;
                details.IncidentScheduleId = resp.IncidentScheduleId;
                details.FilterNodes = resp.FilterNodes;
                details.Scope = resp.Scope;
                details.Actions = resp.Actions;

                WriteObject(details);                
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
