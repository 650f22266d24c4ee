/*
 * Lists the sites returned by the service's GetSiteDetails. Each one is passed to
 * SetDefaultProperties with the property names Name and Id, and the result is written to the
 * pipeline one item at a time.
 */
using ZalriVio.PowerShell.Common;
using System.Management.Automation;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Get, "CUSites")]
    public class ListSites : ZalriVioPSCmdlet
    {
        protected override void ProcessRecord()
        {
            InvokeServiceMethod(svc =>
            {
                var siteDetailsResultObj = svc.GetSiteDetails();

                // A null list writes nothing and returns without error.
                if (siteDetailsResultObj.List == null)
                    return;

                var properties = new[] { "Name", "Id" };

                siteDetailsResultObj.List.ForEach(i =>
                {
                    var item = SetDefaultProperties(i, properties);
                    WriteObject(item);
                });
            });
        }

        protected override void WriteSuccessMessage()
        {
            // Not implemented
        }
    }
}
