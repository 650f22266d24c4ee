using System.DirectoryServices;
using System.Security.Principal;

namespace CalnoRix.DS
{
    /// <summary>
    /// An account that can log on: a user or a computer.
    /// </summary>
    public class dsAuthenticatableAccount : dsSecurableObject
    {
        protected dsAuthenticatableAccount(e_ADType eObjectType, DirectoryEntry oDE) : base(eObjectType, oDE)
        {
        }

        protected dsAuthenticatableAccount(e_ADType eObjectType, string sLDAPString) : base(eObjectType, sLDAPString)
        {
        }

        protected dsAuthenticatableAccount(e_ADType eObjectType, SecurityIdentifier oSID) : base(eObjectType, new dsUnknownAccount(oSID))
        {
        }
    }
}
