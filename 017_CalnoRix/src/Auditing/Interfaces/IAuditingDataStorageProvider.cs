using System;
using System.Threading.Tasks;
using CalnoRix.Core.Auditing;

namespace Auditing.Interfaces
{
    /// <summary>
    /// One place audit entries are written to (the cloud, a syslog server, Graylog). A disabled
    /// provider is skipped by the collectors; TypeName groups the entries waiting for it.
    /// </summary>
    public interface IAuditingDataStorageProvider : IDisposable
    {
        string TypeName { get; }

        bool Enabled { get; set; }

        Task<bool> Commit(AuditEntry entry);
    }
}
