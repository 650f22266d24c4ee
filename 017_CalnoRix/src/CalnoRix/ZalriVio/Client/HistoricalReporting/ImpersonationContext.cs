using System;
using CalnoRix.General;
using CalnoRix.Security;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    /// <summary>
    /// Runs the thread as the given account from Impersonate until UndoImpersonation. Without
    /// credentials both do nothing and the thread keeps its own identity.
    /// </summary>
    public class ImpersonationContext
    {
        private readonly IsxCredential _creds;
        private sxImpersonator _impersonator;

        public ImpersonationContext(IsxCredential creds)
        {
            _creds = creds;
        }

        public void Impersonate()
        {
            if (_creds == null)
                return;

            var impersonator = new sxImpersonator(_creds.UserName, _creds.UserDomain, _creds.GetSecurePassword());
            if (!impersonator.Impersonate())
                throw new Exception($"Failed impersonation of {_creds.UserDomain}\\{_creds.UserName}");
            _impersonator = impersonator;
        }

        public void UndoImpersonation()
        {
            _impersonator?.UndoImpersonation();
            _impersonator = null;
        }
    }
}
