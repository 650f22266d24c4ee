/*
 * Searches a domain for computers that match a name, optionally within an OU, and writes one small
 * object per match. Each result is copied into a new PSObject with only three note properties, so
 * any other fields of the service's result are dropped.
 */
using System.Management.Automation;

using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Search, "CUComputersFromAD")]
    public class QueryComputers : ZalriVioPSCmdlet
    {
        [Parameter(
            Mandatory = true,
            Position = 1,
            ValueFromPipelineByPropertyName = true)]
        [Alias("ADComputerName")]
        public string Name { get; set; }

        [Parameter(
            Mandatory = true,
            Position = 2,
            ValueFromPipelineByPropertyName = true)]
        [Alias("DomainName")]
        public string Domain { get; set; }

        [Parameter(
            Mandatory = false,
            Position = 3,
            ValueFromPipelineByPropertyName = true)]
        public string OU { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(svc =>
            {
                var request = new QueryADRequest
                {
                    Domain = Domain,
                    Search = Name,
                    OU = OU
                };

                var response = svc.QueryComputers(request);

                // A null list ends the call with no output and no error.
                if (response.List == null)
                    return;

                foreach (var comp in response.List)
                {
                    var obj = new PSObject();
                    obj.Properties.Add(new PSNoteProperty("Name", comp.Name));
                    obj.Properties.Add(new PSNoteProperty("Domain", comp.Domain));
                    // The service's FQDN value is exposed here as DnsName, so scripts further down
                    // the pipeline must use that property name.
                    obj.Properties.Add(new PSNoteProperty("DnsName", comp.FQDN));

                    WriteObject(obj);
                }
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
