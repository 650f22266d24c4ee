/*
 * Supplies the two string keys "fqdn" and "orgId" for other code to share.
 */
namespace FolderTreeSync
{
    internal static class AgentIdentityKeys
    {
        public static string FqdnKey = "fqdn";

        public static string OrgIdKey => "orgId";
    }
}
