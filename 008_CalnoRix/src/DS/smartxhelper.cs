using System;

namespace CalnoRix.DS
{
    /// <summary>
    /// Splits and builds LDAP paths of the form "LDAP://server[:port][/dn]".
    /// </summary>
    public class smartxhelper
    {
        public const int DefaultLdapPort = 389;

        /// <summary>
        /// "LDAP://dc1.corp.local:636/DC=corp,DC=local" gives "dc1.corp.local" and 636; a path
        /// without a port gives 389; a path without a server ("LDAP://DC=corp" or a bare
        /// distinguished name) gives an empty server.
        /// </summary>
        public void ParseLDAPPath(string sPath, out string sServer, out int iPort)
        {
            sServer = string.Empty;
            iPort = DefaultLdapPort;

            if (string.IsNullOrEmpty(sPath))
                return;

            int iScheme = sPath.IndexOf("://", StringComparison.Ordinal);
            string sRest = iScheme >= 0 ? sPath.Substring(iScheme + 3) : sPath;
            int iSlash = sRest.IndexOf('/');
            string sHost = iSlash >= 0 ? sRest.Substring(0, iSlash) : sRest;

            if (sHost.IndexOf('=') >= 0)
                return;

            int iColon = sHost.IndexOf(':');
            if (iColon >= 0)
            {
                iPort = int.Parse(sHost.Substring(iColon + 1));
                sHost = sHost.Substring(0, iColon);
            }
            sServer = sHost;
        }

        public string CreateLDAPPath(string sServer, int iPort)
        {
            return "LDAP://" + sServer + ":" + iPort;
        }
    }
}
