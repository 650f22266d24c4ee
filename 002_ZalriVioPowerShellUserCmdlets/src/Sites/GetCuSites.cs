/*
 * Lists the sites returned by the service's GetSites call. Each site is written to the pipeline as
 * its own object, or a warning is written when the list is empty.
 */
using System.Linq;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.Sites;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.Sites
{
    [Cmdlet(VerbsCommon.Get, "CUSites")]
    public class GetCuSites : SecuredZalriVioPSCmdlet
    {
        protected override void ProcessRecord()
        {
            InvokeServiceMethod(svc =>
            {
                GetSitesResponse response = svc.GetSites();

                // An empty list yields only a warning, so downstream commands receive no objects
                // at all rather than an empty collection.
                if (!response.Sites.Any())
                {
                    WriteWarning("No sites were found");
                    return;
                }
                
                foreach (var item in response.Sites)
                {
                    WriteObject(item);
                }
            });
        }

        protected override void WriteSuccessMessage() {}        
    }
}
