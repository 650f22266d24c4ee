/*
 * Builds a site update request from the bound parameters and sends it to the service, then writes
 * the service's response object. SiteId is required and every other field is optional.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.Sites;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.Sites
{
    [Cmdlet(VerbsData.Update, "CUSite")]
    public class UpdateCuSite : SecuredZalriVioPSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public string SiteId { get; set; }

        [Parameter(Mandatory = false, Position = 2, ValueFromPipelineByPropertyName = true)]
        public string SiteName { get; set; }

        [Parameter(Mandatory = false, Position = 3, ValueFromPipelineByPropertyName = true)]
        public string Description { get; set; }

        /// <summary>
        /// As a switch, its own value can only express presence, so ProcessRecord checks whether it
        /// was bound to tell "not given" apart from an explicit false.
        /// </summary>
        [Parameter(Mandatory = false, Position = 4, ValueFromPipelineByPropertyName = true)]
        public SwitchParameter IsGlobal { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(svc =>
            {
                // IsGlobal is tri-state. Omitting it gives null, -IsGlobal gives true, and
                // -IsGlobal:$false gives false because the parameter is bound but not present.
                // SiteName and Description stay null when omitted.
                UpdateSiteRequest request = new UpdateSiteRequest 
                {
                    SiteId = SiteId,
                    SiteName = SiteName,
                    Description = Description,
                    IsGlobal = IsParameterBound(nameof(IsGlobal)) ? IsGlobal.IsPresent : (bool?)null
                };

                UpdateSiteResponse response = svc.UpdateSite(request).GetAwaiter().GetResult();

                WriteObject(response);
            });
        }

        protected override void WriteSuccessMessage() {}
    }
}
