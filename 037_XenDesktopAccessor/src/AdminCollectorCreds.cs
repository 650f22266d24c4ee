/*
 * Holds a user name, domain and SecureString password, which the execution context uses to
 * impersonate before it runs a PowerShell command.
 */
using System.Security;

namespace XenDesktopAccessor
{
    public class AdminCollectorCreds
    {
        public AdminCollectorCreds(string user, string domain, SecureString password)
        {
            User = user;
            Domain = domain;
            Password = password;
        }
        public string User { get; set; }
        public string Domain { get; set; }
        public SecureString Password { get; set; }
    }
}
