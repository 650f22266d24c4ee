/*
 * Writes an audit entry by sending its activity together with its dictionary form. Any exception
 * is logged and turned into a false result, so callers see failure only as a return value.
 */
using System;
using System.Threading.Tasks;
using Auditing;
using Auditing.Interfaces;
using CalnoRix.ZalriVio.Client.Auditing.DataStorageProviders;
using log4net;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.Auditing.DataStorageProviders
{
    public partial class GraylogDataStorageProvider : IAuditingDataStorageProvider, IDisposable
    {
        public async Task<bool> InsertLogEntry(AuditLogEntry logEntry)
        {
            try
            {
                // The entry is flattened with existsInLocalDB set to false; the result of Send
                // becomes the return value.
                return await Send(logEntry.Activity, dictionarized: logEntry.ToDictionary(existsInLocalDB: false)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                m_logger.Error(ex);
                // Returning false instead of throwing lets a batch of inserts finish and report
                // failure through the results.
                return false;
            }
        }
    }
}
