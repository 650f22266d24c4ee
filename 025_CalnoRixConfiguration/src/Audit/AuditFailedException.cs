using System;

namespace CalnoRix.Configuration.Audit
{
    /// <summary>
    /// Thrown when the auditing of pending configuration changes is refused and the fallback
    /// cancels the commit.
    /// </summary>
    public class AuditFailedException : Exception
    {
    }
}
