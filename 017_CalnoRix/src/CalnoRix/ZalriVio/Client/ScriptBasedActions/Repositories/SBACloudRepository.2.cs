/*
 * Refreshes the summary data of cached script-based actions from a retried call to
 * EnrichSummaryRows. GetSbaSummaryRows tries up to five times, waiting one minute after each
 * unsuccessful attempt, and returns null when none succeeds, in which case
 * RefreshSbaSummaryRowsAsync leaves the collection untouched. On success, each cached SBA whose
 * SBAId has a row gets a fresh copy of that row, and the same copy is passed to
 * UpdateRootSummaryRow for its root. SBAs with neither a row nor an execution descriptor are
 * removed from scriptCollection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Store.Domain;

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories
{
    public partial class SBACloudRepository : CachedRepository, ISBARemediator
    {
        protected async Task RefreshSbaSummaryRowsAsync()
        {
            var sbaSummaryRows = await GetSbaSummaryRows();

            // Validate SBA summaryRows are retrived
            if (sbaSummaryRows == null) return;

            // Ids are collected here and removed after the loop, so scriptCollection is not
            // changed while its Values are being enumerated.
            var pendingDelete = new List<string>();
            foreach (var sba in scriptCollection.Values)
            {
                if (sbaSummaryRows.TryGetValue(sba.SBAId, out var summaryRow))
                {
                    // Only these five fields are copied, and the same new instance is set on the
                    // SBA and passed to UpdateRootSummaryRow.
                    var currentSummaryRow = new SBASummaryRow
                    {
                        AtomicEntityEx = summaryRow.AtomicEntityEx,
                        AllowedEntitiesEx = summaryRow.AllowedEntitiesEx,
                        AllowedEntityTypes = summaryRow.AllowedEntityTypes,
                        ExecutionContext = summaryRow.ExecutionContext,
                        Timeout = summaryRow.Timeout
                    };

                    sba.SummaryRow = currentSummaryRow;

                    UpdateRootSummaryRow(sba.RootSBAId, currentSummaryRow);
                }
                else if (sba.ExecutionDescriptor == null)
                {
                    // An SBA with no summary row is dropped only when it also lacks an execution
                    // descriptor; one with a descriptor is kept unchanged.
                    pendingDelete.Add(sba.SBAId);
                }
            }

            foreach (var sbaId in pendingDelete)
                scriptCollection.Remove(sbaId);
        }

        protected async Task<Dictionary<string, SBASummaryRow>> GetSbaSummaryRows()
        {
            const int maxAttempts = 5;
            int attempt = 1;
            Dictionary<string, SBASummaryRow> summaryRows = null;

            // Example: if every attempt fails, attempt reaches 6 after the fifth failure, the loop
            // ends after five one-minute waits (including one after the last attempt), and null is
            // returned.
            while (attempt <= maxAttempts)
            {
                log.Debug("CloudDebug: Start GetSbaSummaryRow()");

                log.Debug($"CloudDebug: Initial script collection items count: {scriptCollection.Count}");
                bool isSuccessStatusCode;
                (summaryRows, isSuccessStatusCode) = EnrichSummaryRows(scriptCollection.Values.ToList());

                log.Debug($"CloudDebug: EnrichSummaryRows() response - summaryRows.Count: {summaryRows.Count}");
                log.Debug($"CloudDebug: EnrichSummaryRows() response - isSuccessStatusCode: {isSuccessStatusCode}");

                log.Debug("CloudDebug: Stop GetSbaSummaryRow()");

                log.Debug($"CloudDebug: Attempt {attempt}: isSuccessStatusCode: {isSuccessStatusCode}");

                if (isSuccessStatusCode)
                {
                    break;
                }
                else
                {
                    // A failed attempt's rows are discarded, so the method returns null unless
                    // some attempt succeeds.
                    summaryRows = null;
                    // wait 1 minute
                    attempt++;
                    await Task.Delay(TimeSpan.FromMinutes(1));
                }
            }

            // Log if we exited because maxAttempts was reached
            if (attempt > maxAttempts)
            {
                log.Debug("CloudDebug: Max retry attempts reached. Failed to get a successful response for EnrichSummaryRows().");
            }

            return summaryRows;
        }
    }

    /// <summary>
    /// Cancelable event arguments carrying an SBADescriptor, which can be assigned only from inside
    /// this class.
    /// </summary>
    public class RetryDownloadEventArgs : CancelEventArgs
    {
        public SBADescriptor Descriptor { get; private set; }
    }
}
