using System.DirectoryServices;
using System.Security.Principal;

namespace CalnoRix.DS
{
    /// <summary>
    /// A computer account of a domain.
    /// </summary>
    public class dsComputer : dsAuthenticatableAccount
    {
        public dsComputer(DirectoryEntry oDE) : base(e_ADType.Computer, oDE)
        {
        }

        public dsComputer(SecurityIdentifier oSID) : base(e_ADType.Computer, oSID)
        {
        }
    }
}
