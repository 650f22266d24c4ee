/*
 * Creates a user shadow account from six mandatory values passed to
 * IUmShadowAccountsService.AddAccount. On return, it prints a confirmation that quotes the UPN
 * from the service response.
 */
using ZalriVio.PowerShell.Common.Contract.UmShadowAccounts;
using ZalriVio.PowerShell.Common.Interfaces;
using System;
using System.Management.Automation;

namespace ZalriVio.PowerShell.User.Cmdlets.UmShadowAccounts
{
    [Cmdlet(VerbsCommon.Add, "CUUser")]
    public class AddUser : ZalriVioPSCmdlet
    {
        /// <summary>
        /// None of the six parameters is bound from the pipeline; each must be given by name or
        /// position.
        /// </summary>
        [Parameter(Mandatory = true, Position = 1)]
        public string Upn { get; set; }

        [Parameter(Mandatory = true, Position = 2)]
        public string Email { get; set; }

        [Parameter(Mandatory = true, Position = 3)]
        public string SamAccountName { get; set; }

        [Parameter(Mandatory = true, Position = 4)]
        public string UserDnsDomain { get; set; }

        [Parameter(Mandatory = true, Position = 5)]
        public string FirstName { get; set; }

        [Parameter(Mandatory = true, Position = 6)]
        public string LastName { get; set; }

        
        protected override void ProcessRecord()
        {
            InvokeServiceMethod(delegate (IUmShadowAccountsService svc)
                {
                    AddAccountPsRequest request = new AddAccountPsRequest()
                    {
                        Upn = Upn,
                        Email = Email,
                        SamAccountName = SamAccountName,
                        UserDnsDomain = UserDnsDomain,
                        FirstName = FirstName,
                        LastName = LastName
                    };
                    AddAccountPsResponse result = svc.AddAccount(request);
                    // Console.WriteLine writes straight to the process's standard output,
                    // bypassing the PowerShell pipeline. The confirmation uses result.Upn, not the
                    // Upn argument.
                    Console.WriteLine("User (\"" + result.Upn + "\") has been created successfully.");
                }
            );
        }
    }
}
