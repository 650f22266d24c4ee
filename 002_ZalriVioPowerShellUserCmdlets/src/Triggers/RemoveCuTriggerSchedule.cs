using System.Management.Automation;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers
{

    /// <summary>
    /// <para type="synopsis">Removes the Trigger Schedule with the specified Schedule.Id.</para>
    /// <para type="description">
    /// Allows you to remove an existing schedule.
    /// </para>
    /// </summary>
    /// <example>
    /// <code>
    /// Remove-CUTriggerSchedule -ScheduleId 1d0df5e1-8008-4ed4-9dab-79de32878e0b
    ///</code>
    /// </example>
    /// <example>
    /// <code>
    ///  $schedule = Get-CUTriggerSchedules | where name -eq "555"
    ///  Remove-CUTriggerSchedule $schedule.Id
    ///</code>
    /// </example>
    [Cmdlet(VerbsCommon.Remove, "CUTriggerSchedule")]
    public class RemoveCuTriggerSchedule : ZalriVioPSCmdlet
    {
        /// <summary>
        /// <para type="description">Mandatory: Discover your Schedule Id by using Get-CUTriggerSchedules.</para>
        /// </summary>
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string ScheduleId { get; set; }
        /// <summary>
        /// ScheduleId is a string and is sent unparsed, so any format check is left to the service.
        /// </summary>
        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService svc) =>
            {
                var request = new DeleteTriggerScheduleRequest() { Id = ScheduleId };
                // The call is waited on synchronously, and the message reports the name and id the
                // service returns.
                DeleteTriggerScheduleResponse response = ((ITriggerSchedulesService)svc).DeleteTriggerSchedule(request).GetAwaiter().GetResult();
                // This message is the only output written, because WriteSuccessMessage is empty.
                WriteObject($"Schedule '{response.Name}' - {response.Id} was deleted successfully");
            });
        }
        /// <summary>
        /// Empty because the deletion message is already written.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
}
