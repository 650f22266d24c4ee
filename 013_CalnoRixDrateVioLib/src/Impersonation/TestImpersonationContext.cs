/*
 * Runs code as another user. Impersonate builds an impersonator from the credential's user name,
 * domain and secure password, and Dispose reverts it. Impersonate does nothing when the credential
 * is null and throws if impersonation fails. Dispose undoes only a successful impersonation and
 * swallows any error while doing so.
 */
using CalnoRix.General;
using CalnoRix.Security;
using System;
using System.Security;

namespace CalnoRix.DrateVio.Lib.Impersonation
{
    public class TestImpersonationContext : ITestImpersonationContext, IDisposable
    {
        private sxImpersonator Impersonator
        {
            get;
            set;
        }

        private IsxCredential Creds
        {
            get;
            set;
        }

        private bool Impersonating
        {
            get;
            set;
        }

        public TestImpersonationContext(IsxCredential creds)
        {
            Creds = creds;
        }


        public void Impersonate()
        {
            if (Creds == null)
                return;

            Impersonator = new sxImpersonator(Creds.UserName, Creds.UserDomain, Creds.GetSecurePassword());
            if (!Impersonator.Impersonate())
                throw new Exception("Failed impersonation");

            // Set only after success, so Dispose skips a failed attempt.
            Impersonating = true;
        }

        public void Dispose()
        {
            try
            {
                if (Impersonator != null && Impersonating)
                    Impersonator.UndoImpersonation();
            }
            catch (Exception)
            {

            }
        }
    }
}
