/*
 * Sets the organization-wide Azure collecting rules mode, and its success hook writes a fixed
 * confirmation line.
 */
using ZalriVio.Common.Enums;
using ZalriVio.PowerShell.Common.Helpers;
using ZalriVio.PowerShell.Configuration;
using System;
using System.Management.Automation;
using Contract = ZalriVio.PowerShell.Common.Contract;

namespace ZalriVio.PowerShell.User.Cmdlets.OrganizationSettings
{
    [Cmdlet(VerbsCommon.Set, "AzureCollectingRulesMode")]
    public class SetAzureCollectingRulesMode : ZalriVioPSCmdlet
    {
        /// <summary>
        /// Can also bind from a piped object's AzureCollectingRulesMode property.
        /// </summary>
        [Parameter(Mandatory = true, Position = 1, ValueFromPipelineByPropertyName = true)]
        public AzureCollectingRulesMode AzureCollectingRulesMode { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod(svc =>
            {
                // The request carries the enum's underlying integer, not its name, so a member
                // whose value is 2 is sent as 2.
                var request = new Contract.OrganizationSettings.SetAzureCollectingRulesModeRequest
                {
                    AzureCollectingRulesMode = Convert.ToInt32(AzureCollectingRulesMode)
                };

                // Blocks until the asynchronous call completes, so failures surface inside this
                // record's processing.
                svc.SetAzureCollectingRulesMode(request).GetAwaiter().GetResult();
            });
        }

        protected override void WriteSuccessMessage()
        {
            WriteObject("Azure collecting rules mode has been updated.");
        }
    }
}
