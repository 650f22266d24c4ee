/*
 * Mutable property bag pairing a SecureString password with user, domain, key id and a saved flag.
 */
using System.Security;

namespace ZalriVio.PowerShell.User.Cmdlets.Actions
{
    public class Credentials
    {
        public SecureString Password { get; set; }
        public string User { get; set; }
        public string Domain { get; set; }
        public string KeyId { get; set; }
        public bool Saved { get; set; }
    }
}
