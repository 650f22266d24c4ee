using System;
using System.DirectoryServices;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.Security;

namespace libSecureStream
{
    /// <summary>
    /// Opens directory entries and searchers with secure (signed, Kerberos or NTLM) binding.
    /// An LDAP path that names a server binds with the account of that domain's connection,
    /// where one is set; otherwise with the process's own account.
    /// </summary>
    public static class SecureDirectory
    {
        public static DirectoryEntry CreateDirectoryEntry(string sPath)
        {
            ADConnection conn = null;
            string sServer = GetServerFromPath(sPath);

            if (!string.IsNullOrEmpty(sServer))
                conn = dsCache.Domains.GetAssosicatedConnection(sServer, false);

            IsxCredential cred = conn == null ? null : conn.GetCredntials();

            if (cred == null)
                return new DirectoryEntry(sPath, null, null, AuthenticationTypes.Secure);

            return CreateDirectoryEntry(sPath, GetAccountName(cred), cred.GetPlainPassword());
        }

        public static DirectoryEntry CreateDirectoryEntry(string sPath, string sUserName, string sPassword)
        {
            return new DirectoryEntry(sPath, sUserName, sPassword, AuthenticationTypes.Secure);
        }

        public static DirectorySearcher CreateDirectorySearcher(DirectoryEntry oRoot, string sFilter)
        {
            return new DirectorySearcher(oRoot, sFilter);
        }

        public static DirectorySearcher CreateDirectorySearcher(DirectoryEntry oRoot, string sFilter, string[] arrPropertiesToLoad, SearchScope eScope)
        {
            return new DirectorySearcher(oRoot, sFilter, arrPropertiesToLoad, eScope);
        }

        /// <summary>
        /// "domain\user", or the user alone when the credential has no domain.
        /// </summary>
        internal static string GetAccountName(IsxCredential cred)
        {
            return string.IsNullOrEmpty(cred.UserDomain) ? cred.UserName : cred.UserDomain + "\\" + cred.UserName;
        }

        /// <summary>
        /// The server of an ADsPath: "LDAP://corp.local/CN=x,DC=corp,DC=local" gives "corp.local",
        /// "LDAP://dc1.corp.local:389/..." gives "dc1.corp.local"; a serverless path such as
        /// "LDAP://CN=x,DC=corp" or "LDAP://RootDSE" gives null.
        /// </summary>
        public static string GetServerFromPath(string sPath)
        {
            if (string.IsNullOrEmpty(sPath))
                return null;

            int iScheme = sPath.IndexOf("://", StringComparison.Ordinal);
            if (iScheme < 0)
                return null;

            string sRest = sPath.Substring(iScheme + 3);
            int iSlash = sRest.IndexOf('/');
            if (iSlash < 0)
                return null;

            string sServer = sRest.Substring(0, iSlash);
            if (sServer.IndexOf('=') >= 0)
                return null;

            int iPort = sServer.IndexOf(':');
            if (iPort >= 0)
                sServer = sServer.Substring(0, iPort);

            return sServer.Length == 0 ? null : sServer;
        }
    }
}
