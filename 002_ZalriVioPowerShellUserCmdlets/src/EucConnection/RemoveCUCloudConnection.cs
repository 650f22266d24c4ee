/*
 * Removes a cloud connection by passing the Subscription value straight to the service's
 * RemoveCloudConnection, with no confirmation prompt and no output from this class.
 */
using ZalriVio.PowerShell.Common.Contract.EucConnection;
using ZalriVio.PowerShell.Configuration;
using System.Collections.Generic;
using System.Management.Automation;
using Contract = ZalriVio.PowerShell.Common.Contract;

namespace ZalriVio.PowerShell.User.Cmdlets.EucConnection
{
    [Cmdlet(VerbsCommon.Remove, "CUCloudConnection")]
    public class RemoveCUCloudConnection : SecuredZalriVioPSCmdlet
    {
        /// <summary>
        /// This is the only key sent, and Update-CUCloudConnection identifies connections by the
        /// same parameter.
        /// </summary>
        [Parameter(Mandatory = true, Position = 1)]
        public string Subscription { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(svc =>
            {
                svc.RemoveCloudConnection(this.Subscription);
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
