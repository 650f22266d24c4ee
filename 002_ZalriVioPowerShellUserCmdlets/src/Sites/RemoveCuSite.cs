/*
 * Removes one site per processed record by passing SiteId to the service's RemoveSite call and
 * waiting for it to finish; nothing is written on success.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.Sites;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.Sites
{
    [Cmdlet(VerbsCommon.Remove, "CUSite")]
    public class RemoveCuSite : SecuredZalriVioPSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string SiteId { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(svc =>
            {
                // GetAwaiter().GetResult() blocks until the removal completes and rethrows a
                // failure as its original exception rather than wrapped.
                svc.RemoveSite(SiteId).GetAwaiter().GetResult();
            });
        }

        protected override void WriteSuccessMessage() { }
    }
}
