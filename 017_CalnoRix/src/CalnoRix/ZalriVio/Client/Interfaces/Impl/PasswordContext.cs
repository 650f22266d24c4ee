using System.Security;
using CalnoRix.ZalriVio.Security;
using CalnoRix.Core.CalnoRix.Crypto.PasswordStore;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl
{
    /// <summary>
    /// A small cached password holder utility.
    /// </summary>
    public class PasswordContext
    {
        /// <summary>
        /// Stores an associated password for this member.
        /// </summary>
        private SecureString pd;

        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordContext"/> class.
        /// </summary>
        public PasswordContext()
        { }

        /// <summary>
        /// Gets the cahced password or an empty string in case it isn't initialized.
        /// </summary>
        /// <returns>Returns the cahced password or an empty string in case it isn't initialized.</returns>
        public string GetPassword()
        {
            // An unset password comes back as an empty string, so callers cannot tell unset from
            // empty.
            return pd == null ? string.Empty : PasswordStore.SecureStringToString(pd);
        }

        /// <summary>
        /// Sets the account password.
        /// </summary>
        /// <param name="passwd">The account password.</param>
        public void SetPassword(string passwd)
        {
            // The previous secure string is disposed before it is replaced so its contents don't
            // outlive the change.
            TryDisposePassword(ref pd);
            pd = PasswordStore.StringToSecureString(passwd);
        }

        /// <summary>
        /// Tries to dispose the secured password.
        /// </summary>
        private void TryDisposePassword(ref SecureString password)
        {
            try
            {
                // Errors from dispose are swallowed, and the reference is cleared whether or not
                // disposal succeeded.
                if (password != null)
                    password.Dispose();
            }
            catch
            {
            }
            finally
            {
                password = null;
            }
        }

    }
}
