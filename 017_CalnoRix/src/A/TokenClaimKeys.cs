/*
 * Provides the claim key strings "fqdn" and "orgId" as static members.
 */
namespace A;

internal static class TokenClaimKeys
{
    public static string Fqdn = "fqdn";

    public static string OrgId
    {
        get
        {
            return "orgId";
        }
    }
}
