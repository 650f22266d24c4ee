/*
 * Updates a trigger schedule's name and weekday hours by id and writes the updated schedule from
 * the response. The request is built from the bound parameters before the service call, and an
 * omitted Name or WeekDays is sent as null.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.Data;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers
{
    [Cmdlet(VerbsData.Update, "CUTriggerSchedule")]
    public class UpdateCuTriggerSchedule : ZalriVioPSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string ScheduleId { get; set; }

        [Parameter(Mandatory = false, Position = 2, ValueFromPipelineByPropertyName = true)]
        public string Name { get; set; }

        [Parameter(Mandatory = false, Position = 3, ValueFromPipelineByPropertyName = true)]
        public DayHours[] WeekDays { get; set; }

        protected override void ProcessRecord()
        {
            var request = new UpdateTriggerScheduleRequest
            {
                Id = ScheduleId,
                Name = Name,
                WeekDays = WeekDays
            };
            InvokeServiceMethod(svc =>
            {
                // Blocks until the asynchronous update completes.
                var response = svc.UpdateTriggerSchedule(request).GetAwaiter().GetResult();
                // Only the Schedule property of the response is written, not the whole response
                // object.
                WriteObject(response.Schedule);
            });
        }

        protected override void WriteSuccessMessage() { }
    }
}
