/*
 * Creates a PolicyRoleDescriptor with only RoleName set and writes it out as the starting object
 * that the member and ACL cmdlets fill in.
 */
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.Permissions.Data;

namespace ZalriVio.PowerShell.User.Cmdlets.Permissions
{
    [Cmdlet(VerbsCommon.New, "CUPolicyRoleDescription")]
    public class CreatePolicyRoleDescription : PSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1)]
        public string RoleName { get; set; }

        protected override void ProcessRecord()
        {
            var descriptor = new PolicyRoleDescriptor()
            {
                RoleName = RoleName   
            };

            WriteObject(descriptor);
        }
    }
}
