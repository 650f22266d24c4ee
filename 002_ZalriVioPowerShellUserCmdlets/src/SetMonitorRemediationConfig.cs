/*
 * Turns monitor management on or off through the configuration service. ProcessRecord sends the
 * flag and writes nothing; the confirmation text comes from WriteSuccessMessage.
 */
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Configuration;
using System.Management.Automation;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Set, "MonitorMgmtAllowed")]
    public class SetMonitorRemediationConfig : ZalriVioPSCmdlet
    {
        /// <summary>
        /// A bool, not a switch, so callers must pass an explicit value such as $true or $false.
        /// </summary>
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public bool MonitorMgmtAllowed { get; set; }


        protected override void ProcessRecord()
        {
            InvokeServiceMethod(delegate (IConfigurationService svc)
                 {
                     var monitorMgmtConfigRequest = new ChangeMonitorMgmtConfigurationRequest
                     {
                         IsMonitorMgmtAllowed = this.MonitorMgmtAllowed
                     };

                     // The service's return value is not used.
                     svc.SetMonitorMgmtConfiguration(monitorMgmtConfigRequest);
                 }
            );
        }

        protected override void WriteSuccessMessage()
        {
            WriteObject($"IsMonitorMgmtAllowed value was changed to: {this.MonitorMgmtAllowed} successfully");
        }
    }
}
