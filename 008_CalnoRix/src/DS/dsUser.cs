using System.DirectoryServices;
using System.Security.Principal;

namespace CalnoRix.DS
{
    /// <summary>
    /// A user account of a domain.
    /// </summary>
    public class dsUser : dsAuthenticatableAccount
    {
        public dsUser(DirectoryEntry oDE) : base(e_ADType.User, oDE)
        {
        }

        public dsUser(string sLDAPString) : base(e_ADType.User, sLDAPString)
        {
        }

        public dsUser(SecurityIdentifier oSID) : base(e_ADType.User, oSID)
        {
        }
    }
}
