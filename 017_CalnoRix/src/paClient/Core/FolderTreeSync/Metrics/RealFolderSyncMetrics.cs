/*
 * Reports folder-sync outcomes in two ways. It writes one key=value log4net line per event, and it
 * sends the same event to the statistics controller under the source "FolderSync" with extra named
 * fields. Completed, NoChanges and Skipped go through ReportEvent, which does nothing when no
 * stats controller was supplied. Faulted logs at Error level and calls ReportError directly. Every
 * stats call carries the extension name as a field.
 */
using System;
using log4net;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Stats;

namespace paClient.Core.FolderTreeSync.Metrics
{
    /// <summary>
    /// Folder sync metrics backed by log4net structured logging and the statistics database
    /// (<see cref="IStatsController"/>).
    /// </summary>
    class RealFolderSyncMetrics : IFolderSyncMetrics
    {
        internal const string Source = "FolderSync";
        /// <summary>
        /// Each event name appears both as the event_name value in the log line and as the stats
        /// event name.
        /// </summary>
        internal const string EventNameCompleted = "FolderSyncCompleted";
        internal const string EventNameNoChanges = "FolderSyncNoChanges";
        internal const string EventNameSkipped = "FolderSyncSkipped";
        internal const string EventNameFault = "FolderSyncFault";

        private readonly ILog _log4Net;
        /// <summary>
        /// May be null; ReportEvent checks for this, and Faulted uses a null-conditional call,
        /// whereas _log4Net is used without a check.
        /// </summary>
        private readonly IStatsController _statsController;

        public RealFolderSyncMetrics(ILog log4Net, IStatsController statsController)
        {
            _log4Net = log4Net;
            _statsController = statsController;
        }

        /// <inheritdoc />
        public void Completed(string extensionName, FolderSyncCounts before, FolderSyncCounts approvedChanges)
        {
            int machinesAfter = before.MachinesAfter(approvedChanges);
            // Changes found in the before snapshot minus the approved ones; for example, 10 found
            // and 7 approved gives 3, which is reported as failed_count.
            int foundChangesCount = before.ChangeCount - approvedChanges.ChangeCount;
            // If before has 10 machines, MachinesAfter yields 12, and 3 are added and 1 removed,
            // the message reads "machines 10 -> 12 (added 3, removed 1)".
            string message = $"machines {before.TotalMachinesSync} -> {machinesAfter} " +
                             $"(added {approvedChanges.MachinesToAdd}, removed {approvedChanges.MachinesToRemove})";

            _log4Net.Info($"event_name={EventNameCompleted} extension_name='{extensionName}' message='{message}'");

            // The extension-name field comes first, followed by before/after totals and the
            // approved per-kind change counts.
            ReportEvent(EventNameCompleted, message,
                WithExtensionName(extensionName),
                new Tuple<string, object>("machines_before", before.TotalMachinesSync),
                new Tuple<string, object>("machines_after", machinesAfter),
                new Tuple<string, object>("folders_before", before.TotalFoldersSync),
                new Tuple<string, object>("folders_after", before.FoldersAfter(approvedChanges)),
                new Tuple<string, object>("folders_added", approvedChanges.FoldersToAdd),
                new Tuple<string, object>("folders_removed", approvedChanges.FoldersToRemove),
                new Tuple<string, object>("machines_added", approvedChanges.MachinesToAdd),
                new Tuple<string, object>("machines_moved", approvedChanges.MachinesToMove),
                new Tuple<string, object>("machines_updated", approvedChanges.MachinesToUpdate),
                new Tuple<string, object>("machines_removed", approvedChanges.MachinesToRemove),
                new Tuple<string, object>("failed_count", foundChangesCount));
        }

        /// <inheritdoc />
        public void NoChanges(string extensionName, FolderSyncCounts currentState)
        {
            var message = $"no changes: machines {currentState.TotalMachinesSync}, folders {currentState.TotalFoldersSync}";

            _log4Net.Info($"event_name={EventNameNoChanges} extension_name='{extensionName}' message='{message}'");

            // Reports only the current totals, because nothing changed.
            ReportEvent(EventNameNoChanges, message,
                WithExtensionName(extensionName),
                new Tuple<string, object>("machines_synced", currentState.TotalMachinesSync),
                new Tuple<string, object>("folders_synced", currentState.TotalFoldersSync));
        }

        /// <inheritdoc />
        public void Skipped(string extensionName, string reason)
        {
            var message = $"skipped: {reason}";

            // Logs the raw reason, while the stats message wraps it as "skipped: reason" and also
            // sends it as its own field.
            _log4Net.Info($"event_name={EventNameSkipped} extension_name='{extensionName}' reason='{reason}'");

            ReportEvent(EventNameSkipped, message,
                WithExtensionName(extensionName),
                new Tuple<string, object>("reason", reason));
        }

        /// <inheritdoc />
        public void Faulted(string extensionName, Exception exception)
        {
            // The exception is passed to log4net so its details go into the log entry.
            _log4Net.Error($"event_name={EventNameFault} extension_name='{extensionName}'", exception);

            // When a controller is present the exception must not be null, because its Message is
            // read as the report message; when the controller is null, the arguments are not
            // evaluated.
            _statsController?.ReportError(EventNameFault, Source, exception.Message, exception, WithExtensionName(extensionName));
        }

        private static Tuple<string, object> WithExtensionName(string extensionName)
        {
            // The field key comes from the shared FolderSyncConstants entry rather than a local
            // literal.
            return new Tuple<string, object>(FolderSyncConstants.ExtensionSyncProperties.ExtensionName, extensionName);
        }

        /// <summary>
        /// The params array lets each caller attach any number of named fields; the log line has
        /// already been written by the caller, so only the stats report is skipped when no
        /// controller exists.
        /// </summary>
        private void ReportEvent(string eventName, string message, params Tuple<string, object>[] extraFields)
        {
            if (_statsController == null)
            {
                return;
            }

            _statsController.ReportEvent(eventName, Source, message, extraFields);
        }
    }
}
