/*
 * Gets every account from the shadow accounts service and writes it to the pipeline.
 */
using ZalriVio.PowerShell.Common.Contract.UmShadowAccounts;
using ZalriVio.PowerShell.Common.Interfaces;
using System.Management.Automation;

namespace ZalriVio.PowerShell.User.Cmdlets.UmShadowAccounts
{
    [OutputType(typeof(ListAccountsPsResponse[]))]
    [Cmdlet(VerbsCommon.Get, "CUUsersList")]
    public class GetUsersList : ZalriVioPSCmdlet
    {
        protected override void ProcessRecord()
        {
            InvokeServiceMethod(delegate (IUmShadowAccountsService svc)
            {
                ListAccountsPsResponse[] accounts = svc.ListAccounts();
                // With enumeration set to true, each account is written as its own pipeline object
                // rather than as one array.
                WriteObject(accounts, true);
            }
            );
        }
    }
}
