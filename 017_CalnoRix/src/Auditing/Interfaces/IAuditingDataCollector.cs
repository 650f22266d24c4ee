using System.Threading.Tasks;
using CalnoRix.Core.Auditing;
using ZalriVio.ConfigurationModels.Models.AuditSettings;

namespace Auditing.Interfaces
{
    /// <summary>
    /// Takes the audit entries and hands them to the storage providers that the audit settings
    /// name.
    /// </summary>
    public interface IAuditingDataCollector
    {
        void Init(AuditSettingsModel settings);

        void Start();

        void Stop();

        /// <summary>Queues or writes the entry; false when it could not be taken.</summary>
        Task<bool> AddAuditingData(AuditEntry action);
    }
}
