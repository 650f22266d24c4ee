/*
 * Creates a site through Add-CUSite and writes the service's returned result to the pipeline.
 * SiteName, Description and IsGlobal can all bind from properties of piped objects, so piping a
 * list of site records adds one site per record.
 */
using ZalriVio.PowerShell.Common.Helpers;
using ZalriVio.PowerShell.Configuration;
using System.Management.Automation;
using Contract = ZalriVio.PowerShell.Common.Contract;

namespace ZalriVio.PowerShell.User.Cmdlets.Sites
{
    [Cmdlet(VerbsCommon.Add, "CUSite")]
    public class AddCuSite : SecuredZalriVioPSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string SiteName { get; set; }

        [Parameter(Mandatory = false, Position = 2, ValueFromPipelineByPropertyName = true)]
        public string Description { get; set; }

        [Parameter(Mandatory = false, Position = 3, ValueFromPipelineByPropertyName = true)]
        public SwitchParameter IsGlobal { get; set; }

        protected override void ProcessRecord()
        {

            InvokeServiceMethod(svc =>
            {
                // IsGlobal.IsPresent turns the switch into a plain bool: true when -IsGlobal is
                // given, false otherwise.
                var addSuteRequest = new Contract.Sites.AddSiteRequest
                {
                    SiteName = SiteName,
                    Description = Description,
                    IsGlobal = IsGlobal.IsPresent
                };

                // Waits synchronously for AddSite to finish before writing its result.
                var result = svc.AddSite(addSuteRequest).GetAwaiter().GetResult();
                WriteObject(result);
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
