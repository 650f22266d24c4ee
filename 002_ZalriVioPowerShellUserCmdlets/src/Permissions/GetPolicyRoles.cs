/*
 * Two read-only cmdlets over the permissions service: one lists all roles, and the other fetches
 * one role by name, with Explicit passed as GetRole's second argument.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.Permissions
{
    [Cmdlet(VerbsCommon.Get, "CUPolicyRoles")]
    public class GetPolicyRoles : ZalriVioPSCmdlet
    {
        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService service) =>
            {
                var data = ((IPermissionsService)service).ListRoles();
                WriteObject(data);
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }

    [Cmdlet(VerbsCommon.Get, "CUPolicyRolesDetails")]
    public class GetPolicyRoleDetails : ZalriVioPSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1)]
        public string RoleName { get; set; }

        [Parameter(Mandatory = false, Position = 2)]
        public SwitchParameter Explicit { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService service) =>
            {
                // A null RoleName is sent as an empty string.
                var data = ((IPermissionsService)service).GetRole(RoleName ?? "", Explicit.IsPresent);
                WriteObject(data);
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
