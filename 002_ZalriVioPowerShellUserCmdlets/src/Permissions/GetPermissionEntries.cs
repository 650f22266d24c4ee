/*
 * Lists every permission operation from the permissions service, or, with GroupsOnly, only each
 * operation's Group value.
 */
using System.Linq;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.Permissions.Data;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;

namespace ZalriVio.PowerShell.User.Cmdlets.Permissions
{
    [Cmdlet(VerbsCommon.Get, "CUPermissionEntries")]
    public class GetPermissionEntries : ZalriVioPSCmdlet
    {
        [Parameter(Mandatory = false)]
        public SwitchParameter GroupsOnly { get; set; }

        protected override void ProcessRecord()
        {
            InvokeServiceMethod((IConfigurationService service) =>
            {
                var collection = ((IPermissionsService)service).ListOperations(filterLike: null);
                if (!GroupsOnly.IsPresent)
                {
                    WriteObject(collection);
                }
                else
                {
                    // Yields one Group per operation, so a group repeats when several operations
                    // share it; no Distinct is applied.
                    WriteObject(collection.Select(i => i.Group).ToList());
                }
            });
        }

        protected override void WriteSuccessMessage()
        {
        }
    }
}
