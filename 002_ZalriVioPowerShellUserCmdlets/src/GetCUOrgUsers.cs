/*
 * Lists the organization's users from the identities service. It passes the IdentitiesServiceProxy
 * singleton to the token-adding InvokeServiceMethod override in SecuredZalriVioPSCmdlet. The count
 * goes to the console and the users go to the pipeline, sorted by DisplayName.
 */
using System;
using System.Linq;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.Permissions.Data;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.User.Services.Proxies;

namespace ZalriVio.PowerShell.User.Cmdlets
{
    [Cmdlet(VerbsCommon.Get, "CUOrgUsers")]
    [OutputType(typeof(PrincipleDescriptor[]))]
    public class GetCUOrgUsers : SecuredZalriVioPSCmdlet
    {
        #region Checkpoint

        #region Protected Methods

        protected override void ProcessRecord()
        {
            InvokeServiceMethod<IIdentitiesService>(IdentitiesServiceProxy.Instance, (svc) =>
            {
                var users = svc.GetDEXUsers();
                // A null reply counts as 0, and nothing further is written.
                Console.WriteLine(String.Format("{0} Users exists in this org.", users?.Length ?? 0));
                if (users != null)
                {

                    var sortedUsers = users.OrderBy(item => item.DisplayName).ToArray();
                    // WriteObject without enumeration emits the whole array as one object, which
                    // matches the declared PrincipleDescriptor[] output type.
                    WriteObject(sortedUsers);

                }
            });
        }

        protected override void WriteSuccessMessage()
        {
            Console.WriteLine("GetCUOrgUsers finished successfully.");
        }
        #endregion
        #endregion
    }
}
