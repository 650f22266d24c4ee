/*
 * Two cmdlets that change a PolicyRoleDescriptor in place, one adding a member and the other
 * adding a folder ACL. Neither writes output. The change shows on the same descriptor object the
 * caller passed in, which matches the Roles parameter of Add-CUPolicyRoles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.Permissions.Data;

namespace ZalriVio.PowerShell.User.Cmdlets.Permissions
{
    [Cmdlet(VerbsCommon.New, "CUPolicyRoleMember")]
    public class AppendRoleMember : PSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1)]
        public PolicyRoleDescriptor Role { get; set; }

        [Parameter(Mandatory = true, Position = 2)]
        public string SecurityIdentifier { get; set; }

        [Parameter(Mandatory = true, Position = 3)]
        public string DisplayName { get; set; }

        protected override void ProcessRecord()
        {
            // Arrays cannot grow, so the array is copied into a list and then replaced; a null
            // Members array counts as empty. Duplicates are not checked, so adding the same
            // identifier twice leaves two entries.
            var members = new List<PrincipleDescriptor>();
            if (Role.Members != null)
            {
                members.AddRange(Role.Members);
            }
            members.Add(new PrincipleDescriptor()
            {
                SecurityIdentifier = SecurityIdentifier,
                DisplayName = DisplayName
            });
            Role.Members = members.ToArray();
        }
    }


    [Cmdlet(VerbsCommon.New, "CUPolicyRoleAcl")]
    public class AppendRoleAcl : PSCmdlet
    {
        [Parameter(Mandatory = true, Position = 1)]
        public PolicyRoleDescriptor Role { get; set; }

        [Parameter(Mandatory = true, Position = 2)]
        public string FolderId { get; set; }

        [Parameter(Mandatory = true, Position = 3)]
        public IDictionary Entries { get; set; }

        protected override void ProcessRecord()
        {
            // Same copy-and-replace as for members; a second ACL for the same FolderId is
            // appended, not merged.
            var acls = new List<PermissionAcl>();
            if (Role.Acls != null)
            {
                acls.AddRange(Role.Acls);
            }
            acls.Add(new PermissionAcl()
            {
                FolderId = FolderId,
                Entries = Map(Entries).ToArray()
            });

            Role.Acls = acls.ToArray();
        }

        /// <summary>
        /// Turns each dictionary entry into an ACE: the key becomes the OperationId string, and the
        /// value goes through Convert.ToBoolean. So "true"/"false" strings and numbers work, while
        /// other strings throw FormatException. The sequence is lazy, but the ToArray call above
        /// runs it at once.
        /// </summary>
        private IEnumerable<PermissionAce> Map(IDictionary entries)
        {
            foreach (var k in entries.Keys)
            {
                yield return new PermissionAce()
                {
                    OperationId = Convert.ToString(k),
                    Allow = Convert.ToBoolean(entries[k])
                };
            }
        }
    }
}
