using System.DirectoryServices;
using System.Security.Principal;
using CalnoRix.Security;
using libSecureStream;

namespace CalnoRix.DS
{
    /// <summary>
    /// A user account of a domain.
    /// </summary>
    public class dsUser : dsAuthenticatableAccount
    {
        /// <summary>
        /// The account the process runs as.
        /// </summary>
        public dsUser() : base(e_ADType.User, WindowsIdentity.GetCurrent().User)
        {
        }

        public dsUser(DirectoryEntry oDE) : base(e_ADType.User, oDE)
        {
        }

        public dsUser(string sLDAPString) : base(e_ADType.User, sLDAPString)
        {
        }

        public dsUser(SecurityIdentifier oSID) : base(e_ADType.User, oSID)
        {
        }

        /// <summary>
        /// The entry of the user the credentials name, found in the credentials' domain and bound
        /// with them. Null when the domain holds no such user.
        /// </summary>
        public static DirectoryEntry GetUserDEFromCreds(IsxCredential cred)
        {
            using (DirectoryEntry oRoot = SecureDirectory.CreateDirectoryEntry("LDAP://" + cred.UserDomain, SecureDirectory.GetAccountName(cred), cred.GetPlainPassword()))
            using (DirectorySearcher oSearcher = SecureDirectory.CreateDirectorySearcher(oRoot, BuildAccountFilter(cred.UserName), new string[] { "distinguishedName" }, SearchScope.Subtree))
            {
                SearchResult oResult = oSearcher.FindOne();
                return oResult == null ? null : oResult.GetDirectoryEntry();
            }
        }

        internal static string BuildAccountFilter(string sSAMAccountName)
        {
            return "(&(objectCategory=person)(objectClass=user)(sAMAccountName=" + dsDomain.EscapeFilterValue(sSAMAccountName) + "))";
        }
    }
}
