/*
 * Pairs action audit entries: each Completed or Error confirm message copies its outcome onto the
 * Init entries it matches by action and group id. A confirm message leaves the list once its
 * AuditsCount of expected pairs is used up. Entries are shallow-copied first, and those copies are
 * changed and returned, with counts and total duration logged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Policy;
using log4net;
using Auditing;
using CalnoRix.Core.Auditing;

namespace FolderTreeSync
{
    internal class GrayLogEntryMatcher : IAuditEntryFilter
    {
        private readonly ILog _logger = LogManager.GetLogger("GrayLogEntryMatcher");

        public GrayLogEntryMatcher()
        {
        }

        public IReadOnlyCollection<AuditEntry> FilterEntries(IReadOnlyCollection<AuditEntry> collection)
        {
            var stopWatch = Stopwatch.StartNew();
            // The copy keeps every input entry in its order; only confirm messages are ever
            // removed from it.
            var copy = collection.Select(x => x.ShallowCopy()).ToList();
            // Only Init, Completed and Error action entries take part; any other status or entry
            // type passes through unchanged.
            var actionLogEntries = copy.OfType<ActionAuditLogEntry>().Where(x =>
                x.Status == ActionStatus.Init || x.Status == ActionStatus.Completed ||
                x.Status == ActionStatus.Error).ToList();
            var confirmMessages = actionLogEntries.Where(x =>
                x.Status == ActionStatus.Completed || x.Status == ActionStatus.Error).ToList();
            _logger.Debug(
                $"eventName=graylogPairingStart initMessagesCount={actionLogEntries.Count() - confirmMessages.Count()} confirmedMessagesCount={confirmMessages.Count()}");
            foreach (var confirmMessage in confirmMessages)
            {
                // An Init entry paired by an earlier confirm already carries that confirm's
                // status, so no later confirm can match it again.
                var initEntriesLookup = actionLogEntries.Where(x =>
                    x.Status == ActionStatus.Init && IsMatch(x, confirmMessage)).ToList();
                _logger.Debug(
                    $"eventName=graylogTryToPairGroup actionId={confirmMessage.ActionId} groupId={confirmMessage.GroupId} confirmMessageStatus={confirmMessage.Status} initMessagesCount={initEntriesLookup.Count()} auditsCount={confirmMessage.AuditsCount}");
                if (initEntriesLookup.Any())
                {
                    initEntriesLookup.ForEach(x =>
                    {
                        x.Status = confirmMessage.Status;
                        x.ErrorMessage = confirmMessage.ErrorMessage;
                        x.Output = confirmMessage.Output;
                        // Details come from the confirm only when it has at least one, so a null
                        // or empty confirm list keeps the Init entry's own details.
                        x.Details = (confirmMessage.Details?.Any() ?? false) ? confirmMessage.Details : x.Details;
                        x.IsPairedOnClient = true.ToString();
                    });
                    // E.g. AuditsCount 3 with 2 matches leaves 1 and the confirm stays; with 3 or
                    // more matches it reaches zero or below and is removed.
                    confirmMessage.AuditsCount -= initEntriesLookup.Count;
                    _logger.Debug(
                        $"eventName=graylogConfirmMessageAuditsCountUpdated actionId={confirmMessage.ActionId} groupId={confirmMessage.GroupId} confirmMessageStatus={confirmMessage.Status} auditsCount={confirmMessage.AuditsCount}");
                    if (confirmMessage.AuditsCount <= 0)
                    {
                        var result = copy.Remove(confirmMessage);
                        _logger.Debug(
                            $"eventName=graylogConfirmMessageRemoved actionId={confirmMessage.ActionId} groupId={confirmMessage.GroupId} confirmMessageStatus={confirmMessage.Status}");
                    }
                }
            }

            stopWatch.Stop();
            _logger.Debug(
                $"eventName=graylogPairingFinished duration={stopWatch.Elapsed.TotalMilliseconds} totalMessagesCountBeforeProcessing={collection.Count()} totalMessagesCountAfterProcessing={copy.Count()}");
            return copy;
        }

        private static bool IsMatch(ActionAuditLogEntry left, ActionAuditLogEntry right)
        {
            if (string.IsNullOrEmpty(left.ActionId) || string.IsNullOrEmpty(right.ActionId))
            {
                // If either side lacks an ActionId, only GroupId is compared, and a null GroupId
                // does not equal an empty one.
                return left.GroupId == right.GroupId;
            }

            if (string.IsNullOrEmpty(left.GroupId) || string.IsNullOrEmpty(right.GroupId))
            {
                // Both ActionIds are set here, so when either GroupId is missing, ActionId alone
                // decides.
                return left.ActionId == right.ActionId;
            }

            return left.ActionId == right.ActionId && left.GroupId == right.GroupId;
        }
    }
}
