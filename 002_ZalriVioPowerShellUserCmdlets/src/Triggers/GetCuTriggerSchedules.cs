/*
 * Lists the trigger schedules from the configuration service, casting it to the schedules
 * interface and writing each schedule to the pipeline as its own object.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.Triggers
{
    /// <summary>
    /// <para type="synopsis">Get CU Trigger Schedules</para>
    /// <para type="description">
    /// Get the schedules related to triggers.
    /// </para>
    /// </summary>
    /// <example>
    ///   <code>Get-CUTriggerSchedules</code>
    /// </example>
    [Cmdlet(VerbsCommon.Get, "CUTriggerSchedules")]
    public class GetCuTriggerSchedules : ZalriVioPSCmdlet
    {
        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService svc) =>
            {
                var response = ((ITriggerSchedulesService)svc).GetTriggerSchedules();
                // Each schedule is written separately instead of as one collection, so pipeline
                // commands such as Where-Object see individual schedules.
                foreach (var schedule in response.Schedules)
                {
                    WriteObject(schedule);
                }
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
