/*
 * Fetches breakdown rules for one cloud connection by ID and writes the service's result to the
 * pipeline unchanged.
 */
using System.Management.Automation;
using Contract = ZalriVio.PowerShell.Common.Contract;
using ZalriVio.PowerShell.Common.Contract.CloudConnection;

namespace ZalriVio.PowerShell.User.Cmdlets.EucConnection
{
    [Cmdlet(VerbsCommon.Get, "CUCloudConnectionBreakdownRules")]
    public class GetCUCloudConnectionBreakdownRules : SecuredZalriVioPSCmdlet
    {
        /// <summary>
        /// Binds from a piped object's ConnectionId property, so each piped record triggers its own
        /// ProcessRecord call and service request.
        /// </summary>
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string ConnectionId { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(svc =>
            {

                var ret = svc.GetCloudConnectionBreakdownRules(ConnectionId);

                WriteObject(ret);
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
