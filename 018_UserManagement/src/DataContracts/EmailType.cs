/*
 * Distinguishes emails meant for an organization owner from those for a member.
 */
namespace UserManagement.DataContracts
{
    public enum EmailType
    {
        OrgOwner,
        OrgMember
    }
}
