using System.Management.Automation;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.Data;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers
{
    /// <summary>
    /// <para type="synopsis">Adds a new CU Trigger Schedule</para>
    /// <para type="description">
    /// Allows trigger to run only on long term specific hours each day/s in a week 
    /// </para>
    /// </summary>
    /// <example>
    /// <code>
    /// $OnlyDays = @([TriggerScheduleDataDayHours]@{Day = 0; IsSelected = $true; HourMask = 16777215}) ###(Only-Sunday whole day)
    /// $Schedulename = '566'
    /// Add-CUTriggerSchedule -Name $Schedulename -WeekDays $OnlyDays
    ///</code>
    /// </example>
    /// <example>
    /// <code>
    /// $AllWeeksDay = @(
    /// [TriggerScheduleDataDayHours]@{Day = 0; IsSelected = $true; HourMask = 16777215},
    /// [TriggerScheduleDataDayHours]@{Day = 1; IsSelected = $true; HourMask = 16777215},
    /// [TriggerScheduleDataDayHours]@{Day = 2; IsSelected = $true; HourMask = 16777215},  
    /// [TriggerScheduleDataDayHours]@{Day = 3; IsSelected = $true; HourMask = 16777215},
    /// [TriggerScheduleDataDayHours]@{Day = 4; IsSelected = $true; HourMask = 16777215},  
    /// [TriggerScheduleDataDayHours]@{Day = 5; IsSelected = $true; HourMask = 16777215},
    /// [TriggerScheduleDataDayHours]@{Day = 6; IsSelected = $true; HourMask = 16777215})  
    /// $FridayAtFirstHalf = @([TriggerScheduleDataDayHours]@{Day = 5; IsSelected = $true i; HourMask = 4096})        
    /// Add-CUTriggerSchedule -Name '566' -WeekDays $FridayAtFirstHalf
    /// </code>
    /// </example>
    /// <example>
    /// <code>
    /// $AnythingNotWeekdays = @(
    /// [TriggerScheduleDataDayHours]@{Day = 0; IsSelected = $false; HourMask = 16777215},
    /// [TriggerScheduleDataDayHours]@{Day = 1; IsSelected = $true; HourMask = 16777215},
    /// [TriggerScheduleDataDayHours]@{Day = 2; IsSelected = $true; HourMask = 16777215},  
    /// [TriggerScheduleDataDayHours]@{Day = 3; IsSelected = $true; HourMask = 16777215},
    /// [TriggerScheduleDataDayHours]@{Day = 4; IsSelected = $true; HourMask = 16777215},  
    /// [TriggerScheduleDataDayHours]@{Day = 5; IsSelected = $true; HourMask = 16777215},
    /// [TriggerScheduleDataDayHours]@{Day = 6; IsSelected = $false; HourMask = 16777215})
    /// $Schedulename = '555'
    /// Add-CUTriggerSchedule -Name $Schedulename -WeekDays $AnythingNotWeekdays
    /// </code>
    /// </example>
    /// <example>
    /// <code>
    /// $tuesdayThursdayWeekdays = @(
    /// [TriggerScheduleDataDayHours]@{Day = 0; IsSelected = $false; HourMask = 16777215},
    /// [TriggerScheduleDataDayHours]@{Day = 1; IsSelected = $false; HourMask = 16777215},
    /// [TriggerScheduleDataDayHours]@{Day = 2; IsSelected = $true; HourMask = 16777215},    ###(Only-Tuesday whole day)
    /// [TriggerScheduleDataDayHours]@{Day = 3; IsSelected = $false; HourMask = 16777215},
    /// [TriggerScheduleDataDayHours]@{Day = 4; IsSelected = $true; HourMask = 16777215},    ###(Only-Thursday whole day)
    /// [TriggerScheduleDataDayHours]@{Day = 5; IsSelected = $false; HourMask = 16777215},
    /// [TriggerScheduleDataDayHours]@{Day = 6; IsSelected = $false; HourMask = 16777215})
    /// $Schedulename = 'Thursday and Tuesday'
    /// Add-CUTriggerSchedule -Name $Schedulename -WeekDays $tuesdayThursdayWeekdays
    /// </code>
    /// </example>
    [Cmdlet(VerbsCommon.Add, "CUTriggerSchedule")]
    public class AddCuTriggerSchedule : ZalriVioPSCmdlet
    {
        /// <summary>
        /// <para type="description">Mandatory: Name of the Schedule.</para>
        /// </summary>
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string Name { get; set; }

        /// <summary>
        /// <para type="description">Mandatory: Discover your data using Get-CUTriggerSchedules</para>
        /// </summary>
        /// <example>
        /// <code>
        /// $weekDays = @(
        /// [TriggerScheduleDataDayHours]@{
        ///             Day = [TriggerScheduleDay]::Thursday
        ///             IsSelected = $true
        ///             HourMask = 16777215
        ///         },
        ///         [TriggerScheduleDataDayHours]@{
        ///             Day = [TriggerScheduleDay]::Tuesday
        ///             IsSelected = $true
        ///             HourMask = 16777215
        ///         }
        /// )
        /// </code>
        /// </example>
        [Parameter(Mandatory = true, Position = 2, ValueFromPipelineByPropertyName = true)]
        public DayHours[] WeekDays { get; set; }

        /// <summary>
        /// Creates the schedule in a single call. WeekDays is sent as given and is not checked
        /// here.
        /// </summary>
        protected override void ProcessRecord()
        {
            // In the examples, the HourMask value of 16777215 is 2^24 - 1, which sets all 24 low
            // bits and so marks every hour of the day.
            var request = new CreateTriggerScheduleRequest
            {
                Name = Name,
                WeekDays = WeekDays,
            };

            // The call is waited on synchronously, and the stored schedule is then written out.
            InvokeServiceMethod((IConfigurationService svc) =>
            {
                CreateTriggerScheduleResponse response = ((ITriggerSchedulesService)svc).CreateTriggerSchedule(request).GetAwaiter().GetResult();
                // The schedule the service returns is written, including the Id it assigned, which
                // Remove-CUTriggerSchedule needs.
                WriteObject(response.Schedule);
            });
        }

        /// <summary>
        /// Empty because the created schedule is already written.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
}
