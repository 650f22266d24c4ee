/*
 * Commits one audit entry to each enabled storage provider in turn. It reports true only if every
 * attempted commit returned true without throwing, so an empty provider list, or one where every
 * provider is disabled, yields true.
 */
using Auditing.Interfaces;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace Auditing
{
    /// <summary>
    /// Auditing Base Data Collector
    /// </summary>
    public partial class AuditingBaseDataCollector : IAuditingDataCollector
    {
        #region Public Methods

        /// <inheritdoc />
        public async Task<bool> CommitAuditEntry(global::CalnoRix.Core.Auditing.AuditEntry entry, IAuditingDataStorageProvider[] providers)
        {
            bool isSucceeded = true;
            foreach (var prov in providers)
            {
                if (!prov.Enabled)
                    continue;

                // Preparation and sanitizing run again on the same entry object before each
                // enabled provider. Every pass after the first therefore works on an entry already
                // prepared by the previous one.
                PrepareEntry(entry);
                SanitizeEntry(entry);

                try
                {
                    log.Debug($"event_name=EntryPreCommit provider={prov.GetType().Name} {AuditEntryLogFormatter.Format(entry)}");

                    // The &= keeps the result false once any provider fails, while the loop still
                    // goes on to the remaining providers.
                    isSucceeded &= await prov.Commit(entry).ConfigureAwait(false);
                }
                catch (Exception Ex)
                {
                    // A throwing provider is logged and counted as a failure, and later providers
                    // are still tried.
                    log.Error($"event_name=EntryCommitFault {AuditEntryLogFormatter.Format(entry)}", Ex);
                    isSucceeded = false;
                }
            }

            return isSucceeded;
        }

        #endregion Public Methods
    }
}
