using System;

namespace CalnoRix.Security.Sessions
{
    /// <summary>
    /// The client's security token, as ClientSessionFactory holds it. The encrypted-session SOAP
    /// extension refuses a call of a client that requires organization permissions while the
    /// token is not associated with an organization.
    /// </summary>
    public class ClientSecurityToken : SecurityToken
    {
        public ClientSecurityToken()
        {
        }

        public bool HasOrganizationAssociation { get; set; }
    }
}
