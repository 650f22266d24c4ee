using System;

namespace CalnoRix.DrateVio.Lib.Impersonation
{
    /// <summary>
    /// Impersonation Context Interface
    /// </summary>
    public interface ITestImpersonationContext : IDisposable
    {
        /// <summary>
        /// Switches the impersonation context to the specified user (overloaded)
        /// </summary>
        void Impersonate();
    }
}
