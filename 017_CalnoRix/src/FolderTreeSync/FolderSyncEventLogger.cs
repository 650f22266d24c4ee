/*
 * Turns folder-sync outcomes into two outputs: a line on the log4net logger and an event in the
 * "FolderSync" category sent to the stats controller, tagged with the extension name plus
 * per-event counts. Each public method builds a short message, writes the log line first, then
 * passes the event to the private ReportEvent helper. The failure path instead sends the exception
 * through the controller's ReportError. The stats controller may be null, in which case only
 * logging happens, while the logger is used without any null check.
 */
using System;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Stats;

namespace FolderTreeSync
{
    internal class FolderSyncEventLogger : ISyncReporter
    {
        /// <summary>
        /// These constants are passed as the event names the stats controller receives, so renaming
        /// one changes what that side records.
        /// </summary>
        internal const string CategoryName = "FolderSync";
        internal const string CompletedEventName = "FolderSyncCompleted";
        internal const string NoChangesEventName = "FolderSyncNoChanges";
        internal const string SkippedEventName = "FolderSyncSkipped";
        internal const string FaultEventName = "FolderSyncFault";

        private readonly log4net.ILog _log;
        /// <summary>
        /// Optional: when null, every stats report becomes a no-op but the log write still happens.
        /// </summary>
        private readonly IStatsController _statsController;

        public FolderSyncEventLogger(
            log4net.ILog log,
            IStatsController statsController)
        {
            _log = log;
            _statsController = statsController;
        }

        public void ReportSyncCompleted(
            string extensionName,
            FolderSyncCounts before,
            FolderSyncCounts delta)
        {
            // The after-totals for machines and folders come from FolderSyncCounts helpers that
            // combine the starting totals with the delta.
            var machinesAfter = before.MachinesAfter(delta);
            // Computed as before's ChangeCount minus delta's, e.g. 10 and 8 give 2; the result is
            // not clamped, so a negative value is sent as is.
            var failedCount = before.ChangeCount - delta.ChangeCount;
            // With 40 machines before, 3 added, 1 removed and MachinesAfter returning 42, this
            // reads "machines 40 -> 42 (added 3, removed 1)".
            var message = $"machines {before.TotalMachinesSync} -> {machinesAfter} " +
                          $"(added {delta.MachinesToAdd}, removed {delta.MachinesToRemove})";

            // Logged before the stats call, so this line is written even if ReportEvent throws.
            _log.Info(
                $"event_name={CompletedEventName} " +
                $"extension_name='{extensionName}' " +
                $"message='{message}'");

            ReportEvent(
                CompletedEventName,
                message,
                ExtensionTag(extensionName),
                Tuple.Create<string, object>("machines_before", before.TotalMachinesSync),
                Tuple.Create<string, object>("machines_after", machinesAfter),
                Tuple.Create<string, object>("folders_before", before.TotalFoldersSync),
                Tuple.Create<string, object>("folders_after", before.FoldersAfter(delta)),
                Tuple.Create<string, object>("folders_added", delta.FoldersToAdd),
                Tuple.Create<string, object>("folders_removed", delta.FoldersToRemove),
                Tuple.Create<string, object>("machines_added", delta.MachinesToAdd),
                Tuple.Create<string, object>("machines_moved", delta.MachinesToMove),
                Tuple.Create<string, object>("machines_updated", delta.MachinesToUpdate),
                Tuple.Create<string, object>("machines_removed", delta.MachinesToRemove),
                Tuple.Create<string, object>("failed_count", failedCount));
        }

        /// <summary>
        /// Emits the no-changes event, carrying only the two synced totals as tags besides the
        /// extension name.
        /// </summary>
        public void ReportSyncProgress(
            string extensionName,
            FolderSyncCounts counts)
        {
            var message = $"no changes: " +
                          $"machines {counts.TotalMachinesSync}, " +
                          $"folders {counts.TotalFoldersSync}";

            _log.Info(
                $"event_name={NoChangesEventName} " +
                $"extension_name='{extensionName}' " +
                $"message='{message}'");

            ReportEvent(
                NoChangesEventName,
                message,
                ExtensionTag(extensionName),
                Tuple.Create<string, object>(
                    "machines_synced",
                    counts.TotalMachinesSync),
                Tuple.Create<string, object>(
                    "folders_synced",
                    counts.TotalFoldersSync));
        }

        public void ReportSyncSkipped(
            string extensionName,
            string reason)
        {
            // The reason appears in the stats message, in its own "reason" tag, and raw in the log
            // line.
            var message = "skipped: " + reason;

            _log.Info(
                $"event_name={SkippedEventName} " +
                $"extension_name='{extensionName}' " +
                $"reason='{reason}'");

            ReportEvent(
                SkippedEventName,
                message,
                ExtensionTag(extensionName),
                Tuple.Create<string, object>("reason", reason));
        }

        /// <summary>
        /// Logged at error level with the exception attached, and sent through ReportError rather
        /// than ReportEvent so the exception travels with the event.
        /// </summary>
        public void ReportSyncFailed(
            string extensionName,
            Exception ex)
        {
            _log.Error(
                $"event_name={FaultEventName} extension_name='{extensionName}'",
                ex);

            // The null-conditional call skips evaluating every argument, including ex.Message,
            // when no controller is present.
            _statsController?.ReportError(
                FaultEventName,
                CategoryName,
                ex.Message,
                ex,
                ExtensionTag(extensionName));
        }

        /// <summary>
        /// The extension-name tag is keyed by ExtensionMetadata.ExtensionNameKey and added to every
        /// event this class sends.
        /// </summary>
        private static Tuple<string, object> ExtensionTag(string extensionName) =>
            Tuple.Create<string, object>(
                ExtensionInfo.ExtensionMetadata.ExtensionNameKey,
                extensionName);

        /// <summary>
        /// Single null guard for the controller on the event path; tags are forwarded unchanged as
        /// the params array.
        /// </summary>
        private void ReportEvent(
            string eventName,
            string details,
            params Tuple<string, object>[] tags)
        {
            if (_statsController == null)
            {
                return;
            }

            _statsController.ReportEvent(
                eventName,
                CategoryName,
                details,
                tags);
        }
    }
}
