using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Security.Cryptography.X509Certificates;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;
using Microsoft.PowerShell.Commands;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers
{
    /// <summary>
    /// <para type="synopsis">Updates an existing Trigger.</para>
    /// <para type="description">
    /// Allows you to update an existing trigger. Includes enable/disabling, changing name/description,
    /// </para>
    /// <para type="description">
    /// updating trigger & advanced settings and filter.
    /// </para>
    /// </summary>
    /// <remarks> There are 2 kind of triggers "incident" triggers and "advanced" triggers.</remarks>
    /// <example>
    ///   <code> TriggerId = '23c76b19-7ec3-ea11-8154-f818981e5107' 
    ///          TriggerName = 'my trigger 2'
    ///          Enabled = $false </code>
    /// </example>
    /// <example>
    ///   <code>Update-CUTrigger -Name GPU_Related_Triggers -TriggerColumnSeverity 1 -MinTimeBetweenIncidents 02:00:00</code>
    /// </example>
    /// <example>
    ///   <code>$AdvancedTriggerSettings = @{}
    ///          $AdvancedTriggerSettings["TableName"] = "cimprocesses"
    ///          $AdvancedTriggerSettings["Name"] = "Processes related to firefox"
    ///          $AdvancedTriggerSettings["IsCommon"] = $false
    ///          $AdvancedTriggerSettings["ColumnsToSelect"] = @("Name", "GroupOrder", 'Description', 'CreationDate')
    ///          $AdvancedTriggerSettings["FilterString"] = "*Name starts like 'firefox' AND GroupOrder = '2'"
    ///          $AdvancedTriggerSettings["ResumeMinutes"] = 25
    ///          
    ///          Update-CUTrigger -TriggerId '53cadc23-a0d9-eb11-8155-00505694ab3b' -TriggerName "change all advanced properties" -AdvancedTriggerSettings $AdvancedTriggerSettings</code>
    ///   <para> This example update all the advanced settings required (machines / processes / etc - but not records).</para>
    /// </example>
    /// <example>
    ///   <code>Update-CUTrigger -TriggerId '23c76b19-7ec3-ea11-8155-f818981e5107' -FilterNodes $FilterNodes</code>
    ///   <para> This example update the filter for the records. can be use for machines / processes / etc - but not 
    ///           for the trigger itself update. for this need to use -AdvancedTriggerSettings.
    /// </para>
    /// </example>
    /// <example>
    ///   <code>$OnlyDays = @([TriggerScheduleDataDayHours]@{Day = 0; IsSelected = $true; HourMask = 16777215})
    ///          $scheduleSettings1 = @{
    ///             ScheduleTriggerInterval = 10
    ///             ScheduleTriggerUnit = 1
    ///          }
    ///          Update-CUTrigger -TriggerId '53cadc23-a0d9-eb11-8155-00505694ab3b' -TriggerScheduleSettings $scheduleSettings1</code>
    ///   <para> Update only schedule settings for the trigger. each week one day selected you can update this ex 'only-wednesday-wholeday-on' 
    ///          for $OnlyDays param required.
    /// </para>
    /// </example>
    /// <example>
    ///   <code>$GroupFilterTerms = [TriggerFilterNode]@{
    ///             Type = [TriggerFilterNodeType]::FilterTerm
    ///             Name = "Group"
    ///             Operator = "contains"
    ///             Value = 'Long'
    ///             Children = @()
    ///             Values = @('Long', 'Short')
    ///          }
    ///          $FilterNodes = @(
    ///             [TriggerFilterNode]@{
    ///                Type = [TriggerFilterNodeType]::Level
    ///                Name = [TriggerLevel]::Session
    ///                Children = @($GroupFilterTerms)
    ///             }
    ///          )
    ///          Update-CUTrigger -TriggerId '53cadc23-a0d9-eb11-8155-00505694ab3b' -FilterNodes $FilterNodes</code>
    ///   <para> Update only filter for the trigger tree. can be use for machines / processes / etc - but not 
    ///          for the trigger itself update. for this need to use -AdvancedTriggerSettings.
    /// </para>
    /// </example>
    [Cmdlet(VerbsData.Update, "CUTrigger")]
    public class UpdateCuTrigger : SecuredZalriVioPSCmdlet
    {       
        /// <summary>
        /// <para type="description">Mandatory: The TriggerId needed to update - can be find via get-cutrigger.</para>
        /// </summary>
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public Guid TriggerId { get; set; }

        /// <summary>
        /// <para type="description">A descriptive name for the trigger .</para>
        /// </summary>
        [Parameter(Mandatory = false, Position = 2, ValueFromPipelineByPropertyName = true)]
        public string TriggerName { get; set; }

        /// <summary>
        /// <para type="description">Is the trigger in ENABLE MODE (true) or DISABLE MODE (false) .</para>
        /// </summary>
        [Parameter(Mandatory = false, Position = 3, ValueFromPipelineByPropertyName = true)]
        public bool? Enabled { get; set; }

        /// <summary>
        /// <para type="description">More infomation about the trigger .</para>
        /// </summary>
        [Parameter(Mandatory = false, Position = 4, ValueFromPipelineByPropertyName = true)]
        public string Description { get; set; }

        /// <summary>
        /// <para type="description">The time period after an incident is logged/reported, 
        ///          during which no duplicate incidents will be logged (i.e., if we have another incident for the same trigger criteria, it will not be logged). 
        ///          default = 3h.
        /// </para>
        /// <para type="description">Format 00:00:00 ex: 02:00:00 (2 houres) / 02:20:00 (2 houres and 20 min)</para>
        /// </summary>
        [Parameter(Mandatory = false, Position = 5, ValueFromPipelineByPropertyName = true)]
        public TimeSpan? MinTimeBetweenIncidents { get; set; }

        /// <summary>
        /// <para type="description">Trigger scope - applies to all folders OR only to specific folders.</para>
        /// <para type="description">Default (Scope.All), Other options (Scope.FoldersOnly)</para>
        /// </summary>
        [Parameter(Mandatory = false, Position = 6, ValueFromPipelineByPropertyName = true)]
        public TriggerScope Scope { get; set; }

        /// <summary>
        /// <para type="description">Schedule id (we are using for that the Set-CuTriggerSchedule) need to use GUID - 
        ///          only `IncidentScheduleId` that implement.</para>
        /// <para type="description">should run onlt for certain time (ex: On Wednesdays between 8:00 and 9:30) OR
        ///          if no required don't use the switch.</para>
        /// </summary>
        [Parameter(Mandatory = false, Position = 7, ValueFromPipelineByPropertyName = true)]
        public string IncidentScheduleId { get; set; }

        /// <summary>
        /// <para type="description">This will provide all the filter information who need to use (file system should be c:\tmp - record) - 
        ///          can use cu âž¡ settings âž¡  triggers âž¡  incident triggers âž¡ open an incident trigger âž¡  view the filter panel âž¡ </para>
        /// <para type="description">right click and 'view filter as expression' </para>
        /// </summary>
        [Parameter(Mandatory = false, Position = 8, ValueFromPipelineByPropertyName = true)]
        public List<TriggerFilterNode> FilterNodes { get; set; }
        
        /// <summary>
        /// <para type="description">Advanced trigger settings - can define specific properties for the trigger - to identify the issue.</para>
        /// </summary>
        /// <example>
        ///   <code> $AdvancedTriggerSettings = @{}
        ///          $AdvancedTriggerSettings["TableName"] = "machines"
        ///          $AdvancedTriggerSettings["Name"] = "batteryLevel_lt_90" 
        ///          $AdvancedTriggerSettings["IsCommon"] = $false
        ///          $AdvancedTriggerSettings["ColumnsToSelect"] = @("Name", "Domain name", 'Cpu firmware version', 'Zone')
        ///          $AdvancedTriggerSettings["FilterString"] = "*batterycharge < 90 AND batterycharge != 0"
        ///          $AdvancedTriggerSettings["ResumeMinutes"] = 45
        ///
        ///         Update-CUTrigger -TriggerId '18426a84-5128-ec11-8154-00505694ab3b' -TriggerName "add-batteryLevel_lt_90" -TriggerAdvancedSettings $AdvancedTriggerSettings   </code>
        ///    <para> $FilterNodes - can use the regular $FilterNodes param - or for have more fun:</para>
        ///    <para> get the filter as string (right clic on trigger ➡  View filter as expression) </para>
        ///    <para> file system should be (c:\tmp\filter_to_string.txt) : `batterycharge < 90 AND batterycharge != 0`</para>
        ///    <para> $FilterNodes = (Get-content "c:\tmp\filter_to_string.txt") | Convert-CuTriggerFilterToObject -RecordType 'Machine'</para>
        ///    <para> up to you to use advanced or incident trigger type</para>
        /// </example>
        [Parameter(Mandatory = false, Position = 9, ValueFromPipelineByPropertyName = true)]
        public UpdateAdvancedTriggerSettingsRequest AdvancedTriggerSettings { get; set; }
        
        /// <summary>
        /// <para type="description">Trigger & Filter schedule settings - can update specific properties like weeks days etc...</para>
        /// </summary>
        /// <example>
        ///   <code> $onlyDays = [TriggerScheduleDataDayHours]@{Day = 0; IsSelected = $true; HourMask = 16777215}
        ///
        ///           $scheduleSettings1 = @{
        ///              ScheduleTriggerInterval = 10
        ///              ScheduleTriggerUnit = 1}
        ///
        ///           Update-CUTrigger -TriggerId '18426a84-5128-ec11-8154-00505694ab3b' -TriggerScheduleSettings $scheduleSettings1 </code>
        /// </example>
        [Parameter(Mandatory = false, Position = 10, ValueFromPipelineByPropertyName = true)]
        public UpdateScheduleTriggerSettingsRequest TriggerScheduleSettings { get; set; }

        /// <summary>
        /// Settings used by stress-level triggers. When left null, this part is sent as null.
        /// </summary>
        [Parameter(Mandatory = false, Position = 11, ValueFromPipelineByPropertyName = true)]
        public UpdateStressRecordTriggerSettingsRequest TriggerStressRecordSettings { get; set; }

        /// <summary>
        /// Properties used by machine-down triggers. When left null, this part is sent as null.
        /// </summary>
        [Parameter(Mandatory = false, Position = 12, ValueFromPipelineByPropertyName = true)]
        public UpdateComputerDownPropertiesRequest ComputerDownProperties { get; set; }

        /// <summary>
        /// Properties used by session-state-changed triggers. When left null, this part is sent as
        /// null.
        /// </summary>
        [Parameter(Mandatory = false, Position = 13, ValueFromPipelineByPropertyName = true)]
        public UpdateSessionStateChangedPropertiesRequest SessionStateChangedProperties { get; set; }

        /// <summary>
        /// Every parameter is sent, set or not, and unset ones arrive as null. Enabled and
        /// MinTimeBetweenIncidents are nullable, which lets null stand for "not given". Scope is
        /// not nullable, so it is always sent with its default value when omitted.
        /// </summary>
        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService svc) =>
            {   
                // All the trigger kinds share this one request, and the service decides which
                // settings apply to the trigger being updated.
                UpdateIncidentTriggerRequest req = new UpdateIncidentTriggerRequest
                {
                    TriggerName = TriggerName, 
                    Enabled = Enabled, 
                    Description = Description, 
                    MinTimeBetweenIncidents = MinTimeBetweenIncidents, 
                    Scope = Scope, 
                    IncidentScheduleId = IncidentScheduleId, 
                    FilterNodes = FilterNodes,
                    AdvancedTriggerSettings = AdvancedTriggerSettings,
                    TriggerScheduleSettings = TriggerScheduleSettings,
                    TriggerStressRecordSettings = TriggerStressRecordSettings,
                    ComputerDownProperties = ComputerDownProperties,
                    SessionStateChangedProperties = SessionStateChangedProperties
                };

                ((IIncidentTriggerService)svc).UpdateIncidentTrigger(TriggerId, req).GetAwaiter().GetResult();                
            });
        }

        /// <summary>
        /// Empty, so a successful update produces no output.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
}
