/*
 * Holds role choices plus a flag about sending mail.
 */
using System.Collections.Generic;
namespace CalnoRix.ZalriVio.Store
{
    public class SelectedPermissions
    {
        public List<SelectedRolePermissions> SelectedRoles { get; set; }
        public bool IsNeedToSendMail { get; set; }
    }
}
