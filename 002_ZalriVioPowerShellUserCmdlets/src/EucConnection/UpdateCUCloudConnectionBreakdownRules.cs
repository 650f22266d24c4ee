/*
 * Replaces the breakdown rules of one cloud connection. It packs the region list, resource-group
 * wildcard and the included and excluded resource-group lists into one request, calls the service,
 * then writes a fixed confirmation string.
 */
using ZalriVio.PowerShell.Common.Contract.CloudConnection;
using System.Management.Automation;
using Contract = ZalriVio.PowerShell.Common.Contract;

namespace ZalriVio.PowerShell.User.Cmdlets.EucConnection
{
    [Cmdlet(VerbsData.Update, "CUCloudConnectionBreakdownRules")]
    public class UpdateCUCloudConnectionBreakdownRules : SecuredZalriVioPSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1)]
        public string ConnectionId { get; set; }

        [Parameter(Mandatory = false, Position = 2)]
        public string[] SelectedRegions { get; set; }

        /// <summary>
        /// A single pattern string, sent as given with no local syntax check.
        /// </summary>
        [Parameter(Mandatory = false, Position = 3)]
        public string ResourceGroupWildCard { get; set; }

        [Parameter(Mandatory = false, Position = 4)]
        public string[] IncludedRG { get; set; }

        [Parameter(Mandatory = false, Position = 5)]
        public string[] ExcludedRG { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(svc =>
            {
                var request = new UpdateCloudConnectionBreakdownRulesRequest
                {
                    ConnectionId = ConnectionId,
                    SelectedRegions = SelectedRegions,
                    ResourceGroupWildCard = ResourceGroupWildCard,
                    IncludedRG = IncludedRG,
                    ExcludedRG = ExcludedRG
                };

                svc.UpdateCloudConnectionBreakdownRules(request);
                // Reached only after UpdateCloudConnectionBreakdownRules returns, so an exception
                // from the call skips this message.
                WriteObject("CloudConnectionBreakdownRules was updated successfully.");
            });

        }

        /// <summary>
        /// Empty, since the confirmation is written inside ProcessRecord.
        /// </summary>
        protected override void WriteSuccessMessage()
        {
        }
    }
}
